/*
 * Runs a background refresh loop that feeds three scan views from a ScanController, and saves or
 * clears the collected rows. StartScanSSID takes the views from the main window and initialises
 * the scanner. It then redraws the views about once a second until its token is cancelled.
 * StopScanSSID cancels, stops and disposes the scanner, then waits until the loop's finally block
 * has cleared the shared token field. SaveScanResult asks the user for a path and writes the grid
 * rows to an Excel workbook through NPOI. ClearScanResult empties the grid and unmarks the cached
 * access points.
 */
using GalaSoft.MvvmLight;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using JalveNia.Base;
using JalveNia.Controls;
using JalveNia.Scanning;
using HorizontalAlignment = NPOI.SS.UserModel.HorizontalAlignment;

namespace JalveNia.Model
{
    public class ScanModel : ObservableObject
    {
        /// <summary>
        /// The view fields are replaced with the main window's controls on each start. Saving and
        /// clearing use whichever controls are current.
        /// </summary>
        public ScannerView scannerView = new ScannerView();
        public ChannelView channelView = new ChannelView();
        public TimeGraph timeGraph = new TimeGraph();
        /// <summary>
        /// Handed by ref to each view on every pass, and replaced by a fresh instance when
        /// initialisation fails.
        /// </summary>
        private ScanController scanner = new ScanController();
        public ScanModel()
        {

        }

        private List<ScanResult> scanResultList;
        public List<ScanResult> ScanResultList
        {
            get => scanResultList;
            set
            {
                scanResultList = value;
                RaisePropertyChanged(() => ScanResultList);
            }
        }

        NetworkInterface netInterface;
        /// <summary>
        /// Shared by start, stop and the loop's finally block. It is null whenever no loop owns it,
        /// which is what StopScanSSID waits for.
        /// </summary>
        CancellationTokenSource cancellationTokenSource = null;
        /// <summary>
        /// Returns false only when Initialize reports an error. The flag is set inside the task and
        /// read after the await.
        /// </summary>
        public async Task<bool> StartScanSSID()
        {
            bool res = true;

            var tempToken = new CancellationTokenSource();
            // A fresh token source is kept in a local variable, so a later start can replace the
            // field without this loop clearing it. A loop still running from an earlier start is
            // cancelled first.
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = tempToken;

            // The views are taken before the work moves to a pool thread. The grid is emptied so
            // no rows from an earlier scan remain.
            View.MainWindow mainWindow = Application.Current.MainWindow as View.MainWindow;
            scannerView = mainWindow.scanView;
            timeGraph = mainWindow.timeGrap;
            channelView = mainWindow.channelView;
            scannerView.scannerGrid.Rows.Clear();
           

            await Task.Run(() =>
            {
                try
                {
                    scanner.Initialize(out var error);
                    if (error != null)
                    {
                        // After a failed initialisation the scanner is replaced by a fresh one, so a
                        // later start, stop or clear on this model still has a scanner.
                        scanner.Dispose();
                        scanner = new ScanController();
                        res= false;
                        return;
                    }
             
                    // With no interface recorded, scanning is not started, but the loop below
                    // still runs and redraws the views.
                    netInterface = InterfaceManager.Instance.LastInterface;
                    if (netInterface != null)
                    {
                        scanner.Interface = netInterface;
                        scanner.StartScanning();
                    }

                    scannerView.Init(ref scanner);

                    // The loop checks its own local token. Because each pass sleeps one second, a
                    // cancel takes effect within about a second.
                    while (!tempToken.Token.IsCancellationRequested)
                    {   
                        scannerView.SetScanner(ref scanner);
                        scannerView.UpdateGrid();
                        timeGraph.SetScanner(ref scanner);
                        timeGraph.Invalidate();
                        channelView.SetScanner(ref scanner);
                        channelView.Invalidate();                           
                        Thread.Sleep(1*1000);                        
                    }
                }
                catch (System.OperationCanceledException ex)
                {
                    // Only cancellation is caught here. Any other exception reaches the caller
                    // through the await, after the finally block has run.
                    LogHelper.Info("",ex);
                }
                finally
                {
                    // The field is cleared only if it still holds this loop's source, so a newer
                    // start keeps its own. Clearing it also ends StopScanSSID's wait.
                    if (cancellationTokenSource == tempToken)
                        cancellationTokenSource = null;
                }
            });
            return res;
        }

        /// <summary>
        /// If no loop is running, the field is already null and the wait ends at once. Otherwise it
        /// polls every 10 ms on a pool thread.
        /// </summary>
        public async Task<bool> StopScanSSID()
        {
            cancellationTokenSource?.Cancel();
            scanner.StopScanning();
            scanner.Dispose();       
            await Task.Run(() => {
                while (cancellationTokenSource != null)
                {
                    Thread.Sleep(10);
                }
            });
            return true;
        }

        #region 保存或清空扫描数据
        /// <summary>
        /// Returns true only when a file was chosen and the save did not throw. A cancelled dialog
        /// gives false with an empty message.
        /// </summary>
        public bool SaveScanResult(out string errorMsg)
        {
            bool res = false;
            errorMsg = "";
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "Excel 工作簿(*.xlsx)|*.xlsx|Excel 97-2003 工作簿(*.xls))|*.xls";
            var result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = dialog.FileName;
                try
                {
                    SaveAsExcel(fileName);
                    res = true;
                }
                catch (System.Exception ex)
                {
                    errorMsg = ex.Message;
                }                              
            }                     
            return res;
        }

        private bool SaveAsExcel(string filePath)
        {
            bool res = false;
            string[] header = { "SSID", "MAC", "CHANNEL", "RSSI(dBm)", "SECURITY" };

            IWorkbook workbook;
            // A name ending in "xls" gets the old binary format. Any other name, including
            // ".xlsx", gets the XML format.
            if(filePath.EndsWith("xls"))
                workbook = new HSSFWorkbook();
            else
                workbook = new XSSFWorkbook();
            ICellStyle cellStyle = workbook.CreateCellStyle();
            cellStyle.Alignment = HorizontalAlignment.Center;
                               
            ISheet sheet = workbook.CreateSheet("Data");
            IRow headerRow = sheet.CreateRow(0);
            headerRow.HeightInPoints = 12.75f;
            for (int i = 0; i < header.Length; i++)
            {
                ICell headercol = headerRow.CreateCell(i);
                headercol.SetCellValue(header[i]);
                headercol.CellStyle = cellStyle;
                // Widths are in 1/256 of a character, so 20*256 makes each column 20 characters
                // wide.
                sheet.SetColumnWidth(i, 20*256);
            }
            // This styled blank cell goes in column 6, leaving column 5 unused.
            ICell blankHeaderCol = headerRow.CreateCell(header.Length + 1);
            blankHeaderCol.CellStyle = cellStyle;
            sheet.SetColumnWidth(header.Length + 1, 20*256);

            // Freezes the first row so the header stays visible while scrolling.
            sheet.CreateFreezePane(0, 1);

            int index = 1;
            foreach (System.Windows.Forms.DataGridViewRow row in scannerView.scannerGrid.Rows)
            {
                IRow dataRow = sheet.CreateRow(index);
                ICell col = dataRow.CreateCell(0);
                // Cells are read by column name. A null cell value throws here, and SaveScanResult
                // reports it through errorMsg.
                col.SetCellValue(row.Cells["ssidColumn"].Value.ToString());
                col.CellStyle = cellStyle;
                col = dataRow.CreateCell(1);
                col.SetCellValue(row.Cells["macColumn"].Value.ToString());
                col.CellStyle = cellStyle;
                col = dataRow.CreateCell(2);
                col.SetCellValue(row.Cells["channelColumn"].Value.ToString());
                col.CellStyle = cellStyle;
                col = dataRow.CreateCell(3);
                col.SetCellValue(row.Cells["rssiColumn"].Value.ToString());
                col.CellStyle = cellStyle;
                col = dataRow.CreateCell(4);
                col.SetCellValue(row.Cells["securityColumn"].Value.ToString());
                col.CellStyle = cellStyle;
                // Only the first data row gets the blank styled cell in column 6.
                if (index == 1)
                {
                    col = dataRow.CreateCell(header.Length + 1);
                    col.CellStyle = cellStyle;
                }
                index++;
            }

            // FileMode.Create overwrites any existing file at that path.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                workbook.Write(fs);
                fs.Close();
            }
            // res is never set to true, so this always returns false. SaveScanResult ignores the
            // value.
            return res;
        }

        /// <summary>
        /// Always returns true with an empty message. The scanner's cache is not emptied; its
        /// access points are only unmarked before the time graph is redrawn.
        /// </summary>
        public bool ClearScanResult(out string errorMsg)
        {
            bool res = true;
            errorMsg = "";
            scannerView.scannerGrid.Rows.Clear();

            foreach (AccessPoint item in this.scanner.Cache.GetAccessPoints())
            {
                item.Graph = false;
            }
            timeGraph.SetScanner(ref this.scanner);
            timeGraph.Invalidate();
            ScanController tempScan =null;
            // The channel view gets a null scanner, passed through a local variable because a ref
            // argument needs a variable.
            channelView.SetScanner(ref tempScan);
            channelView.Invalidate();
            return res;
        }
        #endregion
    }
}
