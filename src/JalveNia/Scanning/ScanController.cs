/*
 * Runs periodic Wi-Fi scans on a background thread and feeds each result into its cache.
 * Initialize must come before StartScanning, which does nothing without a scan interface. After
 * each scan the interface raises ScanComplete, and the handler pushes its networks into the cache.
 * Setting Interface re-initialises an existing scan interface and discards any error. Dispose
 * stops and joins the thread, then unhooks and disposes the interface.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;

namespace JalveNia.Scanning
{
    /// <summary>
    /// 周期扫描控制：初始化扫描接口，定时扫描并把结果放入缓存
    /// </summary>
    public class ScanController : IDisposable
    {
        private IScanningInterface scanInterface;
        private NetworkInterface netInterface;
        private Thread scanThread;
        /// <summary>
        /// volatile makes the scan thread see the false written by StopScanning instead of a cached
        /// value.
        /// </summary>
        private volatile bool scanning;

        /// <summary>
        /// 扫描间隔 ms
        /// </summary>
        public int ScanInterval { get; set; } = 1000;

        public NetworkDataCache Cache { get; } = new NetworkDataCache();

        /// <summary>
        /// 用于扫描的网卡
        /// </summary>
        public NetworkInterface Interface
        {
            get => netInterface;
            set
            {
                netInterface = value;
                // Before Initialize there is no scan interface, so the value is only stored for
                // Initialize to use.
                scanInterface?.Init(value, out Exception _);
            }
        }

        public void Initialize(out Exception error)
        {
            scanInterface = new WlanScanner();
            // On error the scan interface is dropped, so StartScanning stays a no-op.
            scanInterface.Init(netInterface, out error);
            if (error != null)
            {
                scanInterface = null;
                return;
            }
            scanInterface.ScanComplete += ScanInterface_ScanComplete;
        }

        private void ScanInterface_ScanComplete(object sender, EventArgs e)
        {
            // Runs on the scan thread, because WlanScanner raises ScanComplete inside
            // ScanNetworks.
            Cache.AddData(((IScanningInterface)sender).GetNetworkData());
        }

        public void StartScanning()
        {
            if (scanInterface == null || scanning)
            {
                return;
            }
            scanning = true;
            scanThread = new Thread(() =>
            {
                while (scanning)
                {
                    scanInterface?.ScanNetworks();
                    // The sleep comes after each scan, so the period is scan time plus
                    // ScanInterval. The flag is checked once per loop, so stopping can take up to
                    // one interval plus a scan.
                    Thread.Sleep(ScanInterval);
                }
            });
            // A background thread does not keep the process alive on exit.
            scanThread.IsBackground = true;
            scanThread.Start();
        }

        public void StopScanning()
        {
            scanning = false;
            // Join waits for the loop to see the cleared flag and end.
            scanThread?.Join();
            scanThread = null;
        }

        public void Dispose()
        {
            StopScanning();
            if (scanInterface != null)
            {
                scanInterface.ScanComplete -= ScanInterface_ScanComplete;
                (scanInterface as IDisposable)?.Dispose();
                scanInterface = null;
            }
        }
    }
}
