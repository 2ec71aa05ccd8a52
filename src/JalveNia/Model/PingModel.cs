/*
 * Drives a ping test against a set of terminals and exports the statistics. Terminals come either
 * from GetTerminals, which pings a range of addresses and keeps those with a reply and an ARP MAC,
 * or from a semicolon-separated address string checked by AddIP or CheckIPStr. Assigning
 * CheckedTerminalList rebuilds both that string and PingResultList. StartPingTest then pings every
 * address in CheckedTerminalStr in parallel and writes counts and timings into the matching
 * PingResult rows, until the count is reached or StopPingTest cancels it. SavePingResult writes
 * those rows to an Excel file through NPOI, and SaveConfig persists the ping settings to
 * GlobalConfig.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using JalveNia.Base;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using System.IO;
using NPOI.HSSF.UserModel;

namespace JalveNia.Model
{
    public class PingModel : ObservableObject
    {
        /// <summary>
        /// This field is static, so the timeout is shared by every PingModel instance and the last
        /// value set wins.
        /// </summary>
        private static uint pingTimeout = 1000;
        private List<PingTerminalItem> terminalList;
        private List<PingTerminalItem> checkedTerminalList;
        private string checkedTerminalStr;
        private List<PingResult> pingResultList;
        private bool isForeverPing;
        private string pingDistance;
        private uint pingInterval;
        private uint pingNum;
        private uint pingDataSize;
        private uint pingTTL;

        /// <summary>
        /// Each StartPingTest run sets this and clears it again when that run ends. StopPingTest
        /// cancels it and waits until it is null.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = null;  //保存此变量才能控制线程的停止；

        private DateTime m_startPingTime = new DateTime();
        private DateTime m_stopPingTime = new DateTime();
        private string m_pingTime = string.Empty;

        /// <summary>
        /// These defaults apply until the constructor loads GlobalConfig. The address must be valid
        /// before PingIPNum is set, because that setter checks the count against it.
        /// </summary>
        private string pingDhcpInitialAddress = "192.168.1.1";
        private uint pingIPNum = 10;

        #region 成员变量

        /// <summary>
        /// The list starts with only the select-all entry, so TerminalCount begins at 0. The
        /// address is loaded before the count because the PingIPNum setter validates the count
        /// against the current address. A saved pair that fails that check, or a zero timeout,
        /// makes the constructor throw.
        /// </summary>
        public PingModel() {
            this.terminalList = new List<PingTerminalItem>();
            this.terminalList.Add(new PingTerminalItem("全选"));
            this.checkedTerminalList = new List<PingTerminalItem>();

            this.pingResultList = new List<PingResult>();

            PingInterval = JalveNia.Base.GlobalConfig.PingInterval;
            PingNum = JalveNia.Base.GlobalConfig.PingNum;
            PingDataSize = JalveNia.Base.GlobalConfig.PingDataSize;
            PingTTL = JalveNia.Base.GlobalConfig.PingTTL;
            PingDhcpInitialAddress = JalveNia.Base.GlobalConfig.PingDhcpInitalAddress;
            PingIPNum = JalveNia.Base.GlobalConfig.PingIPNum;
            PingTimeout = JalveNia.Base.GlobalConfig.PingTimeout;
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartPingTime {
            get { return m_startPingTime; }
            set {
                // Notification is raised only on an actual change; assigning the same time again
                // is silent.
                if (m_startPingTime != value) {
                    m_startPingTime = value;
                    RaisePropertyChanged(() => StartPingTime);
                }
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime StopPingTime {
            get { return m_stopPingTime; }
            set {
                if (m_stopPingTime != value) {
                    m_stopPingTime = value;
                    RaisePropertyChanged(() => StopPingTime);
                }
            }
        }

        /// <summary>
        /// 本次ping时间
        /// </summary>
        public string PingTime {
            get { return m_pingTime; }
            set {
                if (m_pingTime != value) {
                    m_pingTime = value;
                    RaisePropertyChanged(() => PingTime);
                }
            }
        }

        /// <summary>
        /// 终端列表
        /// </summary>
        public List<PingTerminalItem> TerminalList {
            get {
                return terminalList;
            }
            set {
                this.terminalList = value;
                RaisePropertyChanged(() => this.TerminalList);
            }
        }

        /// <summary>
        /// 终端数量
        /// </summary>
        public int TerminalCount {
            get {
                // Excludes the select-all entry; for example, select-all plus three terminals
                // gives 3.
                return this.terminalList.Count - 1;
            }
        }

        /// <summary>
        /// 选中的终端列表
        /// </summary>
        public List<PingTerminalItem> CheckedTerminalList {
            get {
                return checkedTerminalList;
            }
            set {
                this.checkedTerminalList = value;
                RaisePropertyChanged(() => this.CheckedTerminalList);

                this.checkedTerminalStr = "";
                foreach (var item in this.checkedTerminalList) {
                    this.checkedTerminalStr += item.Name.Split('_')[0] + ";";
                }
                RaisePropertyChanged(() => this.CheckedTerminalStr);

                //生成PingResult
                List<PingResult> terminals = new List<PingResult>();
                // Every assignment replaces PingResultList with fresh rows named after the items,
                // so any earlier statistics are discarded.
                this.checkedTerminalList.ForEach(obj => {
                    terminals.Add(new PingResult {
                        TerminalName = obj.Name
                    });
                });
                this.PingResultList = terminals;
                RaisePropertyChanged(() => this.PingResultList);
            }
        }

        /// <summary>
        /// Ping结果列表
        /// </summary>
        public List<PingResult> PingResultList {
            get {
                return pingResultList;
            }
            set {
                this.pingResultList = value;
                RaisePropertyChanged(() => this.PingResultList);
            }
        }

        /// <summary>
        /// 手动输入的Ping IP 地址字符串，用于ping
        /// </summary>
        public string CheckedTerminalStr {
            get {
                // Never returns null, so callers can call Replace and Split on it directly.
                return checkedTerminalStr ?? "";
            }
            set {
                // Assigning here raises no change notification. CheckedTerminalList and
                // PingResultList stay unchanged until AddIP or CheckIPStr parses the string.
                this.checkedTerminalStr = value;
            }
        }

        /// <summary>
        /// 持续Ping
        /// </summary>
        public bool IsForeverPing {
            get {
                return this.isForeverPing;
            }
            set {
                this.isForeverPing = value;
                RaisePropertyChanged(() => this.IsForeverPing);
            }
        }

        /// <summary>
        /// Ping 距离
        /// </summary>
        public string PingDistance {
            get {
                return this.pingDistance;
            }
            set {
                this.pingDistance = value;
                RaisePropertyChanged(() => this.PingDistance);
            }
        }

        /// <summary>
        /// Ping间隔
        /// </summary>
        public uint PingInterval {
            get {
                return this.pingInterval;
            }
            set {
                this.pingInterval = value;
                RaisePropertyChanged(() => this.PingInterval);
            }
        }

        /// <summary>
        /// Ping数量
        /// </summary>
        public uint PingNum {
            get {
                return this.pingNum;
            }
            set {
                this.pingNum = value;
                RaisePropertyChanged(() => this.PingNum);
            }
        }

        /// <summary>
        /// Ping数据大小
        /// </summary>
        public uint PingDataSize {
            get {
                return this.pingDataSize;
            }
            set {
                this.pingDataSize = value;
                RaisePropertyChanged(() => this.PingDataSize);
            }
        }

        /// <summary>
        /// Ping TTL
        /// </summary>
        public uint PingTTL {
            get {
                return this.pingTTL;
            }
            set {
                this.pingTTL = value;
                RaisePropertyChanged(() => this.PingTTL);
            }
        }

        /// <summary>
        /// DHCP扫描IP开始地址
        /// </summary>
        public string PingDhcpInitialAddress {
            get {
                return this.pingDhcpInitialAddress;
            }
            set {
                this.pingDhcpInitialAddress = value;
                RaisePropertyChanged(() => this.PingDhcpInitialAddress);
            }
        }

        /// <summary>
        /// 获取ip数量
        /// </summary>
        public uint PingIPNum {
            get {
                return this.pingIPNum;
            }
            set {
                // Rejects a count that would push the last octet past 255. For example, with a
                // start of x.x.x.250, a value of 5 is accepted (255) and 6 throws. Any value
                // throws while the start address is not a valid IP.
                if (JalveNia.Base.GlobalFunc.IsLegitimateIP(this.PingDhcpInitialAddress) && Convert.ToInt32(this.PingDhcpInitialAddress.Split('.')[3]) + value < 256) {
                    this.pingIPNum = value;
                }
                else {
                    throw new Exception("参数异常：PingIPNum值异常 Value：" + value);
                }
            }
        }
        public uint PingTimeout {
            get {
                return pingTimeout;
            }

            set {
                // Zero is rejected. The value is also the starting point for the per-address
                // minimum round trip in StartPingTest.
                if (value != 0) {
                    pingTimeout = value;
                } else {
                    throw new Exception("参数异常：PingTimeout值异常 Value：" + value);
                }
            }
        }

        public void  SaveConfig() {
            // Applies the same range rule as the PingIPNum setter, checked again because the
            // address may have been changed after the count was set.
            if (!JalveNia.Base.GlobalFunc.IsLegitimateIP(PingDhcpInitialAddress) || Convert.ToInt32(this.PingDhcpInitialAddress.Split('.')[3]) + PingIPNum >= 256) {
                throw new Exception("参数异常：获取ip的开始地址值异常 Value：" + PingDhcpInitialAddress);
            }
            JalveNia.Base.GlobalConfig.PingInterval = PingInterval;
            JalveNia.Base.GlobalConfig.PingNum = PingNum;
            JalveNia.Base.GlobalConfig.PingDataSize = PingDataSize;
            JalveNia.Base.GlobalConfig.PingTTL = PingTTL;
            // The new address is checked against the saved count, so that count is cleared first.
            JalveNia.Base.GlobalConfig.PingIPNum = 0;
            JalveNia.Base.GlobalConfig.PingDhcpInitalAddress = PingDhcpInitialAddress;
            JalveNia.Base.GlobalConfig.PingIPNum = PingIPNum;
            JalveNia.Base.GlobalConfig.PingTimeout = PingTimeout;
            JalveNia.Base.GlobalConfig.GenerateConfig();
        }
        #endregion

        #region 成员方法

        /// <summary>
        /// Shows a folder picker and returns the chosen path, or null when the dialog is closed
        /// without OK.
        /// </summary>
        public static string SelectFolder() {
            FolderBrowserDialog folder = new FolderBrowserDialog();
            folder.Description = "请选择需导入的文件夹";
            if (folder.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
                return null;
            }
            return folder.SelectedPath;
        }

        /// <summary>
        /// Pings PingIPNum consecutive addresses from the start address, up to .255. It keeps those
        /// that reply and have a non-zero ARP MAC, and lists them as "ip_mac" after the "select
        /// all" entry. The return value is always false. Any failure is logged and rethrown wrapped.
        /// </summary>
        public async Task<bool> GetTerminals() {
            bool result = false;
            try {
                // Clearing the checked list first also empties PingResultList and
                // CheckedTerminalStr through that list's setter.
                this.CheckedTerminalList = new List<PingTerminalItem>();
                this.TerminalList = new List<PingTerminalItem>();

                // Keyed by address, so an address is added at most once. The select-all entry is
                // added before any address.
                Dictionary<string, PingTerminalItem> dic = new Dictionary<string, PingTerminalItem>();
                dic["全选"] = new PingTerminalItem("全选");

                // The pings block, so the scan runs on a pool thread; TerminalList is assigned
                // only after the scan finishes.
                await Task.Run(() => {
                    IPAddress startIPAddress;
                    if (IPAddress.TryParse(PingDhcpInitialAddress, out startIPAddress)) {
                        // For example, a start of .250 with a count of 10 probes only .250 to
                        // .255, which is six addresses.
                        for (int i = 0; i < PingIPNum && startIPAddress.GetAddressBytes()[3] + i < 256; i++) {
                            //获取后续IP
                            var tempIpAddress = startIPAddress.GetAddressBytes();
                            // Only the last octet is advanced. The loop stops at .255, so this
                            // byte addition never wraps, even when the start address was changed
                            // after the count.
                            tempIpAddress[3] += (byte)i;
                            var ip = tempIpAddress[0] + "." + tempIpAddress[1] + "." + tempIpAddress[2] + "." + tempIpAddress[3];

                            //Ping设备，确保DHCP分配的IP下有激活的终端
                            Ping ping = new Ping();
                            // Each probe sends PingDataSize zero bytes with the configured TTL and
                            // the don't-fragment flag off.
                            PingOptions options = new PingOptions((int)PingTTL, false);
                            //创建要发送的数据
                            byte[] buffer = new byte[PingDataSize];

                            PingReply reply = null;
                            try {
                                reply = ping.Send(ip, (int)PingTimeout, buffer, options);//向指定ip 发送 指定字节的数据并等待超时
                            } catch (Exception ex) {

                                LogHelper.Info("ping异常", ex);
                            }
                            // A send that throws is logged and then handled like a missing reply.
                            ping.Dispose();

                            if (reply != null && reply.Status == IPStatus.Success) {
                                //若终端的ping成功，记录终端信息
                                if (!dic.ContainsKey(ip) && ArpHelper.GetMACByIP(ip) != "00-00-00-00-00-00") {
                                    dic[ip] = new PingTerminalItem(ip + "_" + ArpHelper.GetMACByIP(ip));
                                    LogHelper.Info("GetTerminals Ping设备：" + ip + "   成功");
                                }
                            } else {
                                LogHelper.Info("GetTerminals Ping设备：" + ip + "   失败   " + (reply == null ? "" : reply.Status.ToString()));
                            }
                        }
                    } else {
                        // Thrown inside the task, this surfaces at the await and is rethrown
                        // wrapped by the catch below.
                        throw new Exception("DHCP开始IP异常：" + PingDhcpInitialAddress);
                    }
                });
                // Assigned after the scan, so the bound list changes once. On failure TerminalList
                // stays empty.
                this.TerminalList = dic.Values.ToList();
                return result;
            } catch (Exception ex) {

                LogHelper.Error("GetTerminals error", ex);
                throw new Exception("", ex);
            }
        }
        public async Task<bool> StartPingTest() {
            bool result = false;
            List<string> pingIPs = CheckedTerminalStr.Replace(" ", "").Replace('；', ';').Split(';').ToList();
            pingIPs.RemoveAll(obj => string.IsNullOrEmpty(obj));

            // Each run gets its own source; storing it in the field lets StopPingTest cancel it.
            var tempToken = new CancellationTokenSource();
            cancellationTokenSource = tempToken;
            // Read once, so toggling IsForeverPing during a run does not change that run.
            bool isForeverPing = IsForeverPing;


            await Task.Run(() => {
                // Each body blocks in Send and Sleep for the whole run, so the pool minimum is
                // raised to one thread per address and all addresses start together.
                ThreadPool.SetMinThreads(pingIPs.Count, pingIPs.Count);
                try {
                    var res = Parallel.For(0, pingIPs.Count, new ParallelOptions() { MaxDegreeOfParallelism = pingIPs.Count, CancellationToken = tempToken.Token }, (x) => {
                        var ip = pingIPs[x];
                        uint sendPackage = 0, timeoutPackage = 0, lostPackage = 0, pingMax = 0;
                        // Starts at the timeout as a sentinel; a minimum that never drops below it
                        // is shown as 0.
                        uint pingMin = PingTimeout;
                        long pingSum = 0;
                        Ping ping = new Ping();
                        PingOptions options = new PingOptions((int)PingTTL, false);
                        // The non-short-circuit | always increments sendPackage, and the condition
                        // is checked before each send. For example, with PingNum 3 the body runs
                        // with sendPackage at 1, 2 and 3; with forever ping it runs until
                        // cancelled. Cancellation is seen only between pings, so stopping can take
                        // up to one timeout plus one interval.
                        while (!tempToken.Token.IsCancellationRequested && (sendPackage++ < PingNum | isForeverPing)) {
                            PingReply reply = null;
                            try {
                                reply = ping.Send(ip, (int)PingTimeout, new byte[PingDataSize], options);
                            } catch (Exception ex) {

                                LogHelper.Info("ping异常", ex);
                            }

                            if (reply != null) {
                                if (reply.Status == IPStatus.Success) {
                                    if (reply.RoundtripTime > pingMax) {
                                        pingMax = (uint)reply.RoundtripTime;
                                    }
                                    if (reply.RoundtripTime < pingMin) {
                                        pingMin = (uint)reply.RoundtripTime;
                                    }
                                    pingSum += reply.RoundtripTime;
                                } else {
                                    if (reply.Status == IPStatus.TimedOut) {
                                        timeoutPackage++;
                                    }
                                    // Any non-success status counts as lost, and only TimedOut
                                    // also counts as a timeout, so timeouts are a subset of lost
                                    // packets.
                                    lostPackage++;
                                }
                            } else {
                                lostPackage++;
                            }

                            // Matches on the part before '_', so both scanned "ip_mac" rows and
                            // plain address rows are found. The row is rewritten after every ping,
                            // so the bound values update live.
                            var terminal = PingResultList.Find(p => p.TerminalName.Split('_')[0] == ip);
                            terminal.SendedPackage = sendPackage;
                            terminal.TimeoutPackage = timeoutPackage;
                            terminal.LostPackage = lostPackage;
                            terminal.PingMax = pingMax;
                            terminal.PingMin = (pingMin == PingTimeout ? 0 : pingMin);
                            // The average covers replies only. For example, 4 sent and 1 lost,
                            // with round trips summing to 30 ms, gives 10.
                            terminal.PingAvg = sendPackage - lostPackage == 0 ? 0 : (double)pingSum / (sendPackage - lostPackage);

                            Thread.Sleep((int)PingInterval);
                        }
                        ping.Dispose();
                    });
                    while (!res.IsCompleted) {
                        Thread.Sleep(100);
                    }
                    result = true;
                } catch (OperationCanceledException ex) {
                    // A cancelled run still counts as a successful run.
                    LogHelper.Info("", ex);
                    result = true;
                } catch (Exception ex) {
                    // No address, or an address without a result row, fails the run; the source
                    // is still cleared below.
                    LogHelper.Error("StartPingTest error", ex);
                }

                // Cleared only if no later run has replaced the source. Clearing it is what lets
                // StopPingTest return.
                if (cancellationTokenSource == tempToken) {
                    cancellationTokenSource = null;
                }
            });
            return result;
        }
        public async Task<bool> StopPingTest() {
            // Cancels the current run, if any, then polls until that run clears the field, so the
            // returned task completes only after the run has ended. With no run active it returns
            // at once.
            cancellationTokenSource?.Cancel();
            await Task.Run(() => {
                while (cancellationTokenSource != null) {
                    Thread.Sleep(10);
                }
            });
            return true;
        }
        public bool ClearPingResult(out string errorMsg) {
            bool isRemove = true;
            errorMsg = "";

            // Both times are reset to the same default, so the span is zero and PingTime shows a
            // zero duration.
            StartPingTime = new DateTime();
            StopPingTime = new DateTime();
            TimeSpan timeSpan = this.StopPingTime - this.StartPingTime;
            if (timeSpan.Days > 0) { PingTime = string.Format("{0}天{1:00}:{2:00}:{3:00}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds); }
            else { PingTime = string.Format("{0:00}:{0:00}:{0:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds); }

            // Unlike the constructor, this leaves the terminal list without the select-all entry.
            this.TerminalList = new List<PingTerminalItem>();
            this.CheckedTerminalList = new List<PingTerminalItem>();
            this.PingResultList = new List<PingResult>();
            return isRemove;
        }

        public bool AddIP(out string errorMsg) {
            errorMsg = "";
            bool isLegal = true;
            List<string> terminalIPsTemp = this.CheckedTerminalStr.Replace(" ", "").Replace('；', ';').Split(';').ToList();
            terminalIPsTemp.RemoveAll(obj => string.IsNullOrEmpty(obj));
            if (terminalIPsTemp.Count == 0) {
                errorMsg = "请输入一个有效IP";
                isLegal = false;
            } else {
                // Maps each valid address to the zero-based positions where it appears, so
                // duplicates can be reported.
                Dictionary<string, List<int>> ipIndex = new Dictionary<string, List<int>>();
                for (int i = 0; i < terminalIPsTemp.Count; i++) {
                    string terminalIP = terminalIPsTemp[i].Trim();
                    if (!JalveNia.Base.GlobalFunc.IsLegitimateIP(terminalIP)) {
                        if (i == terminalIPsTemp.Count - 1 && string.IsNullOrEmpty(terminalIP)) {
                            terminalIPsTemp.RemoveAt(i);
                            break;
                        }
                        // Invalid entries are reported with one-based positions.
                        errorMsg += "第" + (i + 1) + "个IP " + terminalIP + " 为无效ip\n";
                        isLegal = false;
                    } else {
                        if (ipIndex.ContainsKey(terminalIP)) {
                            ipIndex[terminalIP].Add(i);
                            isLegal = false;
                        } else {
                            ipIndex[terminalIP] = new List<int>();
                            ipIndex[terminalIP].Add(i);
                        }
                    }
                }
                if (!isLegal) {
                    if (string.IsNullOrEmpty(errorMsg)) {
                        foreach (var pair in ipIndex) {
                            if (pair.Value.Count > 1) {
                                string ips = "";
                                pair.Value.ForEach(obj => {
                                    ips += obj + ",";
                                });
                                errorMsg += "IP:" + pair.Key + "重复（" + ips + "）\n";
                            }
                        }
                    }
                } else {
                    // On success, the result rows and checked items are rebuilt from the addresses
                    // in input order. Assigning CheckedTerminalList afterwards replaces
                    // PingResultList again with equivalent rows and rewrites CheckedTerminalStr
                    // with a trailing ';'.
                    List<PingResult> terminals = new List<PingResult>();
                    foreach (var terminal in terminalIPsTemp) {
                        terminals.Add(new PingResult {
                            TerminalName = terminal
                        });
                    }
                    this.PingResultList = terminals;

                    List<PingTerminalItem> checkedTerminals = new List<PingTerminalItem>();
                    foreach (var terminal in terminalIPsTemp) {
                        checkedTerminals.Add(new PingTerminalItem(terminal));
                    }
                    this.CheckedTerminalList = checkedTerminals;
                }
            }
            return isLegal;
        }
        public bool SavePingResult(out string errorMsg) {
            bool result = false;
            errorMsg = "";
            // Requires an optional sign followed by digits that make an int, so a bare "+" or "-"
            // or a number too large is reported here rather than thrown by Convert.ToInt32.
            if (string.IsNullOrEmpty(PingDistance) || !Regex.IsMatch(PingDistance, @"^[+-]?\d*$") || !int.TryParse(PingDistance, out _)) {
                errorMsg = "当前距离异常";
                return result;
            }
            // The checks above ensure that this conversion succeeds.
            int distance = Convert.ToInt32(PingDistance);
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Excel 工作簿(*.xlsx)|*.xlsx|Excel 97-2003 工作簿(*.xls))|*.xls";
            DialogResult dialogResult = saveFileDialog.ShowDialog();
            // Closing the dialog without OK returns false with an empty message. An export error
            // returns false with the exception's message.
            if (dialogResult == DialogResult.OK) {
                string filePath = saveFileDialog.FileName;
                try {
                    SaveAsExcel(filePath, distance);
                    result = true;
                } catch (Exception ex) {
                    errorMsg = ex.Message;
                }
            }
            return result;
        }

        private bool SaveAsExcel(string filePath, int distance) {
            bool result = false;

            string[] title = { "设备", "发送包", "超时", "包丢失（%）", "Ping最大值", "Ping最小值", "Ping平均值" };

            IWorkbook workbook;
            // A name ending in "xls" gets the 97-2003 format; any other name, ".xlsx" included,
            // gets the newer format.
            if (filePath.EndsWith("xls"))
                workbook = new HSSFWorkbook();
            else
                workbook = new XSSFWorkbook();

            ICellStyle cellStyle = workbook.CreateCellStyle(); 

            cellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;

            ISheet sheet = workbook.CreateSheet("Data");

            IRow header = sheet.CreateRow(0);
            header.HeightInPoints = 12.75F;
            ICell cell;

            // 表头
            for (int i = 0; i < title.Length; i++) {
                cell = header.CreateCell(i);
                cell.SetCellValue(title[i]);
                cell.CellStyle = cellStyle;
                // Widths are given in 1/256 of a character, so each column is 20 characters wide.
                sheet.SetColumnWidth(i, 20 * 256);
            }
            // Placed at index title.Length + 1, so one empty column separates the statistics from
            // the distance.
            cell = header.CreateCell(title.Length + 1);
            cell.SetCellValue("当前距离");
            cell.CellStyle = cellStyle;
            sheet.SetColumnWidth(title.Length + 1, 20 * 256);

            sheet.CreateFreezePane(0, 1);   //冻结首行
            // Data rows start below the header. j also advances for a null entry, which leaves an
            // empty row.
            int j = 1;
            // 数据
            for (int i = 0; i < PingResultList.Count; i++) {
                IRow row = sheet.CreateRow(j);
                if (pingResultList[i] == null) {
                    j++;
                    continue;
                }
                cell = row.CreateCell(0);
                cell.SetCellValue(PingResultList[i].TerminalName);
                cell.CellStyle = cellStyle;
                cell = row.CreateCell(1);
                cell.SetCellValue(PingResultList[i].SendedPackage);
                cell.CellStyle = cellStyle;
                cell = row.CreateCell(2);
                cell.SetCellValue(PingResultList[i].TimeoutPackage);
                cell.CellStyle = cellStyle;
                cell = row.CreateCell(3);
                cell.SetCellValue(PingResultList[i].LostPackagePercent);
                cell.CellStyle = cellStyle;
                cell = row.CreateCell(4);
                cell.SetCellValue(PingResultList[i].PingMax);
                cell.CellStyle = cellStyle;
                cell = row.CreateCell(5);
                cell.SetCellValue(PingResultList[i].PingMin);
                cell.CellStyle = cellStyle;
                cell = row.CreateCell(6);
                cell.SetCellValue(PingResultList[i].PingAvg);
                cell.CellStyle = cellStyle;
                // The distance is written once, on the first data row only.
                if (j == 1) {
                    cell = row.CreateCell(title.Length + 1);
                    cell.SetCellValue(distance);
                    cell.CellStyle = cellStyle;
                }
                j++;
            }
            // FileMode.Create overwrites an existing file of the same name.
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create)) {
                workbook.Write(fileStream);
                fileStream.Close();
            }
            // The returned value stays false; SavePingResult treats a return without an exception
            // as success.
            return result;
        }

        #endregion
        /// <summary>
        /// Parses and validates CheckedTerminalStr the same way as AddIP. On success it rebuilds
        /// PingResultList and CheckedTerminalList only when GlobalConfig.FunctionPingMethod is 0;
        /// otherwise it only validates. It reads the saved configuration, so an unsaved
        /// FunctionSettingModel choice has no effect here.
        /// </summary>
        public bool CheckIPStr(out string errorMsg) {
            errorMsg = "";
            bool isLegal = true;
            List<string> terminalIPsTemp = this.CheckedTerminalStr.Replace(" ", "").Replace('；', ';').Split(';').ToList();
            terminalIPsTemp.RemoveAll(obj => string.IsNullOrEmpty(obj));
            if (terminalIPsTemp.Count == 0) {
                errorMsg = "请输入一个有效IP";
                isLegal = false;
            } else {
                Dictionary<string, List<int>> ipIndex = new Dictionary<string, List<int>>();
                for (int i = 0; i < terminalIPsTemp.Count; i++) {
                    string terminalIP = terminalIPsTemp[i].Trim();
                    if (!JalveNia.Base.GlobalFunc.IsLegitimateIP(terminalIP)) {
                        if (i == terminalIPsTemp.Count - 1 && string.IsNullOrEmpty(terminalIP)) {
                            terminalIPsTemp.RemoveAt(i);
                            break;
                        }
                        errorMsg += "第" + (i + 1) + "个IP " + terminalIP + " 为无效ip\n";
                        isLegal = false;
                    } else {
                        if (ipIndex.ContainsKey(terminalIP)) {
                            ipIndex[terminalIP].Add(i);
                            isLegal = false;
                        } else {
                            ipIndex[terminalIP] = new List<int>();
                            ipIndex[terminalIP].Add(i);
                        }
                    }
                }
                if (isLegal) {
                    if (JalveNia.Base.GlobalConfig.FunctionPingMethod==0) {
                        List<PingResult> terminals = new List<PingResult>();
                        foreach (var terminal in terminalIPsTemp) {
                            terminals.Add(new PingResult {
                                TerminalName = terminal
                            });
                        }
                        this.PingResultList = terminals;

                        List<PingTerminalItem> checkedTerminals = new List<PingTerminalItem>();
                        foreach (var terminal in terminalIPsTemp) {
                            checkedTerminals.Add(new PingTerminalItem(terminal));
                        }
                        this.CheckedTerminalList = checkedTerminals;
                    }
                } else {
                    if (string.IsNullOrEmpty(errorMsg)) {
                        foreach (var pair in ipIndex) {
                            if (pair.Value.Count > 1) {
                                string ips = "";
                                pair.Value.ForEach(obj => {
                                    ips += obj + ",";
                                });
                                errorMsg += "IP:" + pair.Key + "重复（" + ips + "）\n";
                            }
                        }
                    }
                }
            }
            return isLegal;
        }
    }
    /// <summary>
    /// Holds one row of statistics for a terminal. StartPingTest writes it from a worker thread,
    /// and each counter setter raises change notification. TerminalName raises none and is set when
    /// the row is built.
    /// </summary>
    public class PingResult : ObservableObject
    {
        /// <summary>
        /// 终端名字
        /// </summary>
        public string TerminalName { get; set; }

        /// <summary>
        /// 发送包
        /// </summary>
        private uint sendedPackage;
        public uint SendedPackage {
            get {
                return this.sendedPackage;
            }
            set {
                this.sendedPackage = value;
                RaisePropertyChanged(() => this.SendedPackage);
            }
        }

        /// <summary>
        /// 超时包
        /// </summary>
        private uint timeoutPackage;
        public uint TimeoutPackage {
            get {
                return this.timeoutPackage;
            }
            set {
                this.timeoutPackage = value;
                RaisePropertyChanged(() => this.TimeoutPackage);
            }
        }

        /// <summary>
        /// 包丢失
        /// </summary>
        private uint lostPackage;
        public uint LostPackage {
            get {
                return this.lostPackage;
            }
            set {
                this.lostPackage = value;
                RaisePropertyChanged(() => this.LostPackage);
                // Raised here because the percentage derives from this count. StartPingTest sets
                // SendedPackage before LostPackage on every round, so the percentage refreshes
                // with both.
                RaisePropertyChanged(() => this.LostPackagePercent);
            }
        }

        /// <summary>
        /// 包丢失率
        /// </summary>
        public uint LostPackagePercent {
            get {
                // Integer division truncates; for example, 1 lost of 3 sent gives 33. The empty
                // setter ignores any written value.
                return SendedPackage == 0 ? 0 : LostPackage * 100 / SendedPackage;
            }
            set {

            }
        }

        /// <summary>
        /// ping最大值
        /// </summary>
        private uint pingMax;
        public uint PingMax {
            get {
                return this.pingMax;
            }
            set {
                this.pingMax = value;
                RaisePropertyChanged(() => this.PingMax);
            }
        }

        /// <summary>
        /// ping最小值
        /// </summary>
        private uint pingMin;
        public uint PingMin {
            get {
                return this.pingMin;
            }
            set {
                this.pingMin = value;
                RaisePropertyChanged(() => this.PingMin);
            }
        }

        /// <summary>
        /// ping平均值
        /// </summary>
        private double pingAvg;
        public double PingAvg {
            get {
                return this.pingAvg;
            }
            set {
                this.pingAvg = value;
                RaisePropertyChanged(() => this.PingAvg);
            }
        }
    }
}
