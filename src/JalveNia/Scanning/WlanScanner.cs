/*
 * Scans Wi-Fi networks through the Native Wi-Fi API. Init opens a client handle once and selects
 * the adapter by its GUID. ScanNetworks requests a scan, reads the BSS list, parses each entry
 * into a NetworkData and raises ScanComplete. GetNetworkData returns the list from the latest
 * successful read. When the list read fails, InterfaceError is raised and the previous list is
 * kept. Dispose closes the handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace JalveNia.Scanning
{
    /// <summary>
    /// 基于Windows Native Wi-Fi API (wlanapi.dll) 的扫描接口
    /// </summary>
    public class WlanScanner : IScanningInterface, IDisposable
    {
        #region wlanapi.dll
        [DllImport("wlanapi.dll")]
        private static extern int WlanOpenHandle(uint clientVersion, IntPtr reserved, out uint negotiatedVersion, out IntPtr clientHandle);

        [DllImport("wlanapi.dll")]
        private static extern int WlanCloseHandle(IntPtr clientHandle, IntPtr reserved);

        [DllImport("wlanapi.dll")]
        private static extern int WlanScan(IntPtr clientHandle, ref Guid interfaceGuid, IntPtr dot11Ssid, IntPtr ieData, IntPtr reserved);

        [DllImport("wlanapi.dll")]
        private static extern int WlanGetNetworkBssList(IntPtr clientHandle, ref Guid interfaceGuid, IntPtr dot11Ssid, int dot11BssType, bool securityEnabled, IntPtr reserved, out IntPtr wlanBssList);

        [DllImport("wlanapi.dll")]
        private static extern void WlanFreeMemory(IntPtr memory);

        /// <summary>
        /// The value of dot11_BSS_type_any, so both infrastructure and independent networks are
        /// listed.
        /// </summary>
        private const int Dot11BssTypeAny = 3;

        /// <summary>
        /// ReadBssList uses Marshal.SizeOf of this struct as the stride between entries, so field
        /// order and sizes must match the native WLAN_BSS_ENTRY layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WlanBssEntry
        {
            /// <summary>
            /// Number of valid bytes in Ssid; the rest of the 32-byte buffer is unused.
            /// </summary>
            public uint SsidLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] Ssid;
            public uint PhyId;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] Bssid;
            public int BssType;
            public int PhyType;
            /// <summary>
            /// Signal strength in dBm, copied unchanged into NetworkData.Rssi.
            /// </summary>
            public int Rssi;
            public uint LinkQuality;
            /// <summary>
            /// The native BOOLEAN is one byte, hence U1 instead of the default four-byte bool.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public bool InRegDomain;
            public ushort BeaconPeriod;
            public ulong Timestamp;
            public ulong HostTimestamp;
            public ushort CapabilityInformation;
            /// <summary>
            /// In kHz; ReadBssList divides it by 1000 to get MHz.
            /// </summary>
            public uint ChCenterFrequency;
            public uint RateSetLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 126)]
            public ushort[] RateSet;
            /// <summary>
            /// IeOffset is counted from the start of this entry and gives where its information
            /// elements begin; IeSize is their length in bytes.
            /// </summary>
            public uint IeOffset;
            public uint IeSize;
        }
        #endregion

        private IntPtr clientHandle = IntPtr.Zero;
        private Guid interfaceGuid = Guid.Empty;
        /// <summary>
        /// Replaced as a whole on each successful read and never changed in place.
        /// </summary>
        private List<NetworkData> networks = new List<NetworkData>();

        public event EventHandler InterfaceError;

        public event EventHandler ScanComplete;

        public IEnumerable<NetworkData> GetNetworkData()
        {
            return networks;
        }

        public void Init(NetworkInterface wlanInterface, out Exception error)
        {
            error = null;
            try
            {
                // The handle is opened only once, so later Init calls only change the adapter
                // GUID.
                if (clientHandle == IntPtr.Zero)
                {
                    // Client version 2 requests the API level of Windows Vista and later.
                    int result = WlanOpenHandle(2, IntPtr.Zero, out uint _, out clientHandle);
                    if (result != 0)
                    {
                        throw new Exception("WlanOpenHandle error: " + result);
                    }
                }
                // On Windows NetworkInterface.Id is the interface GUID.
                interfaceGuid = wlanInterface == null ? Guid.Empty : new Guid(wlanInterface.Id);
            }
            catch (Exception ex)
            {
                // A zero handle makes ScanNetworks return at once.
                clientHandle = IntPtr.Zero;
                error = ex;
            }
        }

        public void ScanNetworks()
        {
            // With no handle or no adapter, no scan is made and no event is raised.
            if (clientHandle == IntPtr.Zero || interfaceGuid == Guid.Empty)
            {
                return;
            }
            IntPtr bssList = IntPtr.Zero;
            try
            {
                // WlanScan only requests a scan; the BSS list holds the networks of the last scan
                // that finished, so it is read even when the request is refused as too frequent.
                WlanScan(clientHandle, ref interfaceGuid, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                // A nonzero result raises InterfaceError and leaves the previous network list in
                // place.
                int result = WlanGetNetworkBssList(clientHandle, ref interfaceGuid, IntPtr.Zero, Dot11BssTypeAny, false, IntPtr.Zero, out bssList);
                if (result != 0)
                {
                    InterfaceError?.Invoke(this, EventArgs.Empty);
                    return;
                }
                networks = ReadBssList(bssList);
                ScanComplete?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                // finally frees the native list on every path, including when parsing or a
                // ScanComplete handler throws.
                if (bssList != IntPtr.Zero)
                {
                    WlanFreeMemory(bssList);
                }
            }
        }

        /// <summary>
        /// WLAN_BSS_LIST: 总大小、条目数，之后是8字节对齐的WLAN_BSS_ENTRY数组
        /// </summary>
        private static List<NetworkData> ReadBssList(IntPtr bssList)
        {
            var list = new List<NetworkData>();
            // The entry count is the second 32-bit field, after the total size at offset 0.
            int count = Marshal.ReadInt32(bssList, 4);
            int size = Marshal.SizeOf(typeof(WlanBssEntry));
            DateTime now = DateTime.Now;
            for (int i = 0; i < count; i++)
            {
                // Entries start at offset 8. For example, if the struct were 360 bytes, entry i =
                // 2 would start at 8 + 720 = 728.
                IntPtr entryPtr = new IntPtr(bssList.ToInt64() + 8 + i * size);
                var entry = (WlanBssEntry)Marshal.PtrToStructure(entryPtr, typeof(WlanBssEntry));
                // The elements are copied out before the native list is freed in ScanNetworks.
                byte[] ies = new byte[entry.IeSize];
                Marshal.Copy(new IntPtr(entryPtr.ToInt64() + entry.IeOffset), ies, 0, ies.Length);
                // The BSSID becomes colon-separated uppercase hex, and the SSID is decoded as
                // UTF-8 up to SsidLength, capped at 32 bytes. All entries of one read share one
                // timestamp.
                list.Add(new NetworkData
                {
                    MacAddress = string.Join(":", entry.Bssid.Select(b => b.ToString("X2"))),
                    Ssid = Encoding.UTF8.GetString(entry.Ssid, 0, (int)Math.Min(entry.SsidLength, 32)),
                    Channel = FrequencyToChannel((int)(entry.ChCenterFrequency / 1000)),
                    Rssi = entry.Rssi,
                    Security = GetSecurity(entry.CapabilityInformation, ies),
                    Timestamp = now
                });
            }
            return list;
        }

        private static int FrequencyToChannel(int mhz)
        {
            // For example, 2437 MHz gives (2437-2407)/5 = 6, 5180 gives 36 and 5955 gives 1. 2484
            // is channel 14, a special case off the 5 MHz grid. Frequencies below 2412 give 0.
            if (mhz == 2484) return 14;
            if (mhz >= 2412 && mhz < 2484) return (mhz - 2407) / 5;
            if (mhz >= 5950) return (mhz - 5950) / 5;
            if (mhz >= 5000) return (mhz - 5000) / 5;
            return 0;
        }

        /// <summary>
        /// RSN信息元素(48)为WPA2，厂商元素00-50-F2-01为WPA，只有Privacy位为WEP，否则开放
        /// </summary>
        private static string GetSecurity(ushort capability, byte[] ies)
        {
            bool rsn = false, wpa = false;
            // Each element is an id byte, a length byte and then that many data bytes, so i
            // advances by 2 + length. For example, an element of length 4 at 0 moves i to 6. The
            // loop stops when no full id and length pair remains.
            for (int i = 0; i + 1 < ies.Length; i += 2 + ies[i + 1])
            {
                if (ies[i] == 48)
                {
                    rsn = true;
                }
                else if (ies[i] == 221 && i + 5 < ies.Length && ies[i + 2] == 0x00 && ies[i + 3] == 0x50 && ies[i + 4] == 0xF2 && ies[i + 5] == 0x01)
                {
                    wpa = true;
                }
            }
            if (rsn) return wpa ? "WPA/WPA2" : "WPA2";
            if (wpa) return "WPA";
            // 0x10 is the Privacy bit of the capability field.
            return (capability & 0x10) != 0 ? "WEP" : "Open";
        }

        public void Dispose()
        {
            // The handle is zeroed after closing, so a second Dispose does nothing.
            if (clientHandle != IntPtr.Zero)
            {
                WlanCloseHandle(clientHandle, IntPtr.Zero);
                clientHandle = IntPtr.Zero;
            }
        }
    }
}
