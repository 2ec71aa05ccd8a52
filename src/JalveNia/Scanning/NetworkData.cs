using System;

namespace JalveNia.Scanning
{
    /// <summary>
    /// 一次扫描中一个网络的数据
    /// </summary>
    public class NetworkData
    {
        /// <summary>
        /// BSSID，格式AA:BB:CC:DD:EE:FF
        /// </summary>
        public string MacAddress { get; set; }

        public string Ssid { get; set; }

        public int Channel { get; set; }

        /// <summary>
        /// 信号强度 dBm
        /// </summary>
        public int Rssi { get; set; }

        public string Security { get; set; }

        /// <summary>
        /// 扫描时间
        /// </summary>
        public DateTime Timestamp { get; set; } = DateTime.Now;
    }
}
