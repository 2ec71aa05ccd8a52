/*
 * Collects scan results into one AccessPoint per MAC address. The scan thread adds batches while
 * UI code reads snapshot arrays, and both sides use the same dictionary lock.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalveNia.Scanning
{
    /// <summary>
    /// 扫描结果缓存，按MAC地址把每次扫描的数据归入对应的AccessPoint
    /// </summary>
    public class NetworkDataCache
    {
        private readonly Dictionary<string, AccessPoint> accessPoints = new Dictionary<string, AccessPoint>();

        public void AddData(IEnumerable<NetworkData> networks)
        {
            lock (accessPoints)
            {
                foreach (var data in networks)
                {
                    // A known MAC appends the reading to that access point's history. A new MAC
                    // creates an AccessPoint, whose constructor records the reading. Keys match
                    // only as exact, case-sensitive strings.
                    if (accessPoints.TryGetValue(data.MacAddress, out AccessPoint ap))
                    {
                        ap.AddData(data);
                    }
                    else
                    {
                        accessPoints[data.MacAddress] = new AccessPoint(data);
                    }
                }
            }
        }

        public AccessPoint[] GetAccessPoints()
        {
            lock (accessPoints)
            {
                return accessPoints.Values.ToArray();
            }
        }
    }
}
