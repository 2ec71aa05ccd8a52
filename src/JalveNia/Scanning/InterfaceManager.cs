/*
 * Picks the wireless adapter to scan with, exposed through a single shared instance. Each read of
 * LastInterface queries the system again and ranks adapters that are up ahead of the rest.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace JalveNia.Scanning
{
    public class InterfaceManager
    {
        public static InterfaceManager Instance { get; } = new InterfaceManager();

        /// <summary>
        /// 用于扫描的无线网卡，优先已连接的；没有时为null
        /// </summary>
        public NetworkInterface LastInterface
        {
            get
            {
                // OrderByDescending puts true (up) first and is stable, so ties keep the system's
                // order. With no wireless adapter the result is null.
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                    .FirstOrDefault();
            }
        }
    }
}
