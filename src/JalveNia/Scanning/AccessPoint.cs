/*
 * Groups the readings of one network across scans. The constructor takes the first reading and
 * derives a fixed drawing colour from the MAC. Later readings are appended to a history guarded by
 * a lock, and readers get it as a copy.
 */
using System.Collections.Generic;
using System.Drawing;

namespace JalveNia.Scanning
{
    /// <summary>
    /// 多次扫描中的同一个网络：最新数据和信号历史
    /// </summary>
    public class AccessPoint
    {
        private readonly List<NetworkData> history = new List<NetworkData>();

        public AccessPoint(NetworkData data)
        {
            int hash = data.MacAddress.GetHashCode();
            // Each colour channel is 40 plus one byte of the hash masked with 0xBF, so it stays
            // between 40 and 231, which keeps lines away from the white background.
            MyColor = Color.FromArgb(255, 40 + (hash & 0xBF), 40 + ((hash >> 8) & 0xBF), 40 + ((hash >> 16) & 0xBF));
            AddData(data);
        }

        /// <summary>
        /// 最新一次扫描的数据
        /// </summary>
        public NetworkData LastData { get; private set; }

        /// <summary>
        /// 是否显示在时间图上
        /// </summary>
        public bool Graph { get; set; } = true;

        /// <summary>
        /// 绘图颜色
        /// </summary>
        public Color MyColor { get; }

        /// <summary>
        /// 信号历史
        /// </summary>
        public NetworkData[] History
        {
            get
            {
                lock (history)
                {
                    // ToArray under the lock gives callers a snapshot they can enumerate while the
                    // scan thread keeps appending.
                    return history.ToArray();
                }
            }
        }

        internal void AddData(NetworkData data)
        {
            lock (history)
            {
                history.Add(data);
                // Updated together with the list, so LastData matches the last history entry.
                LastData = data;
            }
        }
    }
}
