/*
 * Shows scan results as a read-only table with one row per access point, matched by the MAC
 * column. UpdateGrid copies each cached access point's latest data into its row and adds a row the
 * first time a MAC appears. It removes no rows, so networks that stop appearing keep their last
 * values. Init and SetScanner both only store the controller that UpdateGrid reads.
 */
using System;
using System.Windows.Forms;
using JalveNia.Scanning;

namespace JalveNia.Controls
{
    /// <summary>
    /// 扫描结果表格，每个AccessPoint一行
    /// </summary>
    public class ScannerView : UserControl
    {
        public DataGridView scannerGrid = new DataGridView();

        public ScanController _sc;

        public ScannerView()
        {
            scannerGrid.Dock = DockStyle.Fill;
            scannerGrid.AllowUserToAddRows = false;
            scannerGrid.ReadOnly = true;
            scannerGrid.RowHeadersVisible = false;
            scannerGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            scannerGrid.Columns.Add("ssidColumn", "SSID");
            scannerGrid.Columns.Add("macColumn", "MAC");
            scannerGrid.Columns.Add("channelColumn", "CHANNEL");
            scannerGrid.Columns.Add("rssiColumn", "RSSI(dBm)");
            scannerGrid.Columns.Add("securityColumn", "SECURITY");
            Controls.Add(scannerGrid);
        }

        /// <summary>
        /// Does the same as SetScanner.
        /// </summary>
        public void Init(ref ScanController scanner)
        {
            _sc = scanner;
        }

        public void SetScanner(ref ScanController scanner)
        {
            _sc = scanner;
        }

        /// <summary>
        /// 按缓存刷新表格，可在扫描线程调用
        /// </summary>
        public void UpdateGrid()
        {
            // When called from another thread, such as the scan thread, the method re-runs itself
            // on the UI thread through Invoke, which waits until that run finishes.
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateGrid));
                return;
            }
            if (_sc == null)
            {
                return;
            }
            foreach (AccessPoint ap in _sc.Cache.GetAccessPoints())
            {
                NetworkData data = ap.LastData;
                DataGridViewRow row = null;
                // This is a linear search over all rows for each access point. The loop keeps
                // going after a match, so the last row with that MAC wins.
                foreach (DataGridViewRow item in scannerGrid.Rows)
                {
                    if ((string)item.Cells["macColumn"].Value == data.MacAddress)
                    {
                        row = item;
                    }
                }
                if (row == null)
                {
                    // Rows.Add() returns the index of the new row, which is then filled like an
                    // existing one.
                    row = scannerGrid.Rows[scannerGrid.Rows.Add()];
                }
                row.Cells["ssidColumn"].Value = data.Ssid;
                row.Cells["macColumn"].Value = data.MacAddress;
                row.Cells["channelColumn"].Value = data.Channel;
                row.Cells["rssiColumn"].Value = data.Rssi;
                row.Cells["securityColumn"].Value = data.Security;
            }
        }
    }
}
