/*
 * Resolves an IPv4 address to a MAC address through the Windows SendARP call in iphlpapi.dll. The
 * result is six uppercase hex bytes joined by hyphens, and every failure yields an all-zero
 * address.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace JalveNia.Base
{
    class ArpHelper
    {
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        private static extern int SendARP(int destIP, int srcIP, byte[] macAddr, ref uint physicalAddrLen);

        /// <summary>
        /// 通过系统ARP获取IP对应的MAC地址，格式AA-BB-CC-DD-EE-FF；无应答时返回00-00-00-00-00-00
        /// </summary>
        public static string GetMACByIP(string ip)
        {
            byte[] mac = new byte[6];
            uint length = (uint)mac.Length;
            try
            {
                // The four address bytes are packed into an int in the order they stand in the
                // address.
                int destIP = BitConverter.ToInt32(IPAddress.Parse(ip).GetAddressBytes(), 0);
                // A nonzero return means no reply or an error, so the buffer is replaced with
                // zeros rather than left partly filled.
                if (SendARP(destIP, 0, mac, ref length) != 0)
                {
                    mac = new byte[6];
                }
            }
            catch (Exception ex)
            {
                // A string that does not parse as an address also ends here and gives the all-zero
                // result.
                LogHelper.Error("GetMACByIP error", ex);
                mac = new byte[6];
            }
            return string.Join("-", mac.Select(b => b.ToString("X2")));
        }
    }
}
