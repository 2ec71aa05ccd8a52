/*
 * Checks the scan cache, the grid and the painted views with a ScanController whose cache is
 * filled directly rather than by a Wi-Fi scan. ScannerWithTwoNetworks supplies two reports in
 * which lab-2g appears twice, so merging, grid rows and drawing can be checked against known
 * values. The views are rendered into a bitmap and judged by how many coloured pixels they draw.
 * Tests in the assembly run one at a time.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalveNia.Controls;
using JalveNia.Model;
using JalveNia.Scanning;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalveNia.Tests
{
    public class ScanTests
    {
        /// <summary>
        /// Security defaults to WPA2, so only the open network sets it.
        /// </summary>
        private static NetworkData Network(string mac, string ssid, int channel, int rssi, string security = "WPA2")
        {
            return new NetworkData { MacAddress = mac, Ssid = ssid, Channel = channel, Rssi = rssi, Security = security };
        }

        private static ScanController ScannerWithTwoNetworks()
        {
            var scanner = new ScanController();
            // The first report holds both networks and the second repeats lab-2g with the same
            // MAC, its RSSI falling from -48 to -52.
            scanner.Cache.AddData(new[] { Network("00:11:22:33:44:55", "lab-2g", 6, -48), Network("66:77:88:99:AA:BB", "lab-5g", 44, -61, "Open") });
            scanner.Cache.AddData(new[] { Network("00:11:22:33:44:55", "lab-2g", 6, -52) });
            return scanner;
        }

        [Fact]
        public void Cache_NetworkReportedTwiceIsOneAccessPointWithHistory()
        {
            var scanner = ScannerWithTwoNetworks();

            var aps = scanner.Cache.GetAccessPoints();

            Assert.Equal(2, aps.Length);
            var ap = aps.Single(a => a.LastData.Ssid == "lab-2g");
            // LastData is expected to be the later report, and History to keep both readings in
            // order.
            Assert.Equal(-52, ap.LastData.Rssi);
            Assert.Equal(new[] { -48, -52 }, ap.History.Select(d => d.Rssi));
        }

        [Fact]
        public void UpdateGrid_ShowsEachAccessPointOnceInTheNamedColumns()
        {
            var scanner = ScannerWithTwoNetworks();
            var view = new ScannerView();
            view.Init(ref scanner);

            view.UpdateGrid();
            // Calling UpdateGrid twice checks that a repeated update refreshes the rows instead of
            // adding a second copy of each.
            view.UpdateGrid();

            Assert.Equal(2, view.scannerGrid.Rows.Count);
            // Rows are found by the MAC cell, read as a string; the other cells are compared
            // through ToString, whatever type they hold.
            var row = view.scannerGrid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["macColumn"].Value == "00:11:22:33:44:55");
            Assert.Equal("lab-2g", row.Cells["ssidColumn"].Value.ToString());
            Assert.Equal("6", row.Cells["channelColumn"].Value.ToString());
            Assert.Equal("-52", row.Cells["rssiColumn"].Value.ToString());
            Assert.Equal("WPA2", row.Cells["securityColumn"].Value.ToString());
        }

        [Fact]
        public void ClearScanResult_EmptiesTheGrid()
        {
            var model = new ScanModel();
            var scanner = ScannerWithTwoNetworks();
            // The model's own view is given the scanner and filled, so clearing has rows to
            // remove.
            model.scannerView.Init(ref scanner);
            model.scannerView.UpdateGrid();

            Assert.True(model.ClearScanResult(out string errorMsg));

            Assert.Empty(model.scannerView.scannerGrid.Rows.Cast<DataGridViewRow>());
            Assert.Equal("", errorMsg);
        }

        [Fact]
        public void Initialize_ReportsErrorWithoutNativeWifiAndCanBeRepeated()
        {
            var scanner = new ScanController();

            // The test expects no native Wi-Fi where it runs, so Initialize reports an error
            // through its out parameter. Running it again after StopScanning and Dispose must
            // report again rather than throw.
            scanner.Initialize(out Exception error);
            scanner.StopScanning();
            scanner.Dispose();
            scanner.Initialize(out Exception again);

            Assert.NotNull(error);
            Assert.NotNull(again);
        }

        /// <summary>
        /// Counts pixels whose strongest and weakest colour channels differ by more than 30. (200,
        /// 60, 60) differs by 140 and counts, while white, black and any grey such as (128, 128,
        /// 128) differ by 0 and do not, so plain backgrounds and grey lines are ignored.
        /// </summary>
        private static int ColouredPixels(Control control)
        {
            // The control is sized to match the bitmap, so DrawToBitmap paints it in full.
            control.Size = new Size(400, 200);
            using (var bitmap = new Bitmap(400, 200))
            {
                control.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 200));
                int count = 0;
                for (int x = 0; x < 400; x++)
                {
                    for (int y = 0; y < 200; y++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        if (Math.Max(c.R, Math.Max(c.G, c.B)) - Math.Min(c.R, Math.Min(c.G, c.B)) > 30)
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
        }

        [Fact]
        public void Views_PaintTheAccessPointsOfTheirScanner()
        {
            var scanner = ScannerWithTwoNetworks();
            // A view given a null scanner is expected to draw nothing coloured.
            ScanController none = null;
            var timeGraph = new TimeGraph();
            var channelView = new ChannelView();
            var emptyChannelView = new ChannelView();
            timeGraph.SetScanner(ref scanner);
            channelView.SetScanner(ref scanner);
            emptyChannelView.SetScanner(ref none);

            Assert.True(ColouredPixels(timeGraph) > 0);
            Assert.True(ColouredPixels(channelView) > 0);
            Assert.Equal(0, ColouredPixels(emptyChannelView));
        }

        [Fact]
        public void TimeGraph_LeavesOutAccessPointsWhoseGraphIsCleared()
        {
            var scanner = ScannerWithTwoNetworks();
            var timeGraph = new TimeGraph();
            timeGraph.SetScanner(ref scanner);
            foreach (var ap in scanner.Cache.GetAccessPoints())
            {
                // With Graph off for every access point, the time graph is expected to draw no
                // coloured curve at all.
                ap.Graph = false;
            }

            Assert.Equal(0, ColouredPixels(timeGraph));
        }
    }
}
