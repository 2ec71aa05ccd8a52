/*
 * Acts as the view model for the main window, which runs ping tests against typed or fetched IP
 * addresses and Wi-Fi SSID scans, and switches between the two through ModeState. Each button
 * command lazily builds a RelayCommand that calls into PingModel or ScanModel, then moves the
 * private state codes PingState, ScanState, GetTerminalState and SelectedTerminalState. For those
 * codes, 0 means idle, 1 running, 2 stopping and 3 finished. Every state setter calls StateChange,
 * which re-raises the computed enable and visibility properties so the bindings re-read them.
 * Settings dialogs post a "SettingChange" message through the MVVM Light messenger, and the
 * handler registered in the constructor refreshes the same properties. Elapsed time for both
 * pinging and scanning is kept in PingModel's start, stop and PingTime fields.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using NLog;
using Panuon.UI.Silver;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using JalveNia.Base;
using JalveNia.Model;
using static JalveNia.Model.ScanModel;

namespace JalveNia.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Read by IsBtnSavePingDataEnable and by the save and clear commands to choose between
        /// PingModel and ScanModel.
        /// </summary>
        private int modeState;//0-ping 1-谱图

        public int ModeState
        {
            get => modeState;
            // The setter notifies its own binding and then calls StateChange, because the save
            // button's enabled state depends on the mode.
            set
            {
                modeState = value;
                RaisePropertyChanged(() => ModeState);
                StateChange();
            }
        }

        #region 隐藏界面加载状况
        private RelayCommand windowLoadedCmd;
        public RelayCommand WindowLoadedCmd
        {
            get
            {
                if (windowLoadedCmd == null)
                {
                    // The update dialog is shown modally and then asked whether an update is
                    // available. Installation starts only when the user answers Yes.
                    windowLoadedCmd = new RelayCommand(() =>
                    {
                        using (CalrebexSmart.PMS.Modules.SftUpdate SoftwareUpdateForm = new CalrebexSmart.PMS.Modules.SftUpdate(
                        GlobalParam.Version, "JalveNia", "WiFi测试工具"))
                        {
                            // ShowDialog blocks until the update dialog closes, so the download
                            // result is read only after the check has finished.
                            SoftwareUpdateForm.ShowDialog();

                            var IsNeedUpdate = SoftwareUpdateForm.GetDownloadResult();  //获取升级状态
                                                                                        //无需升级无需任何操作
                            if (IsNeedUpdate)
                            {
                                var dialogResult = MessageBoxX.Show("是否更新？", "发现新版本", null, MessageBoxButton.YesNo);
                                if (dialogResult == MessageBoxResult.Yes)
                                {
                                    SoftwareUpdateForm.Install();
                                    var success = SoftwareUpdateForm.GetInstallResult();//获取安装状体
                                    if (!success)
                                    {
                                        MessageBoxX.Show("升级失败，请稍后重试");
                                    }
                                    else
                                    {
                                        // After a successful install, every process named
                                        // "JalveNia" is killed, which includes this application
                                        // when its process has that name.
                                        foreach (var item in Process.GetProcessesByName("JalveNia"))
                                        {
                                            item.Kill();
                                        }
                                    }
                                }

                            }
                        }

                    });
                }
                return windowLoadedCmd;
            }
            set { windowLoadedCmd = value; }
        }
        #endregion

        public MainViewModel()
        {
            // This captures the current thread's dispatcher for later DispatcherHelper calls, so
            // the view model has to be constructed on the UI thread.
            DispatcherHelper.Initialize();
            PingInit();
        }
        #region 数据模型
        private PingModel pingModel;
        public PingModel PingModel
        {
            get
            {
                return pingModel;
            }
            set
            {
                pingModel = value;
                RaisePropertyChanged(() => PingModel);
            }
        }

        /// <summary>
        /// This field has no setter of its own. It is written only by the GetTerminalState setter,
        /// which also raises the notification for it.
        /// </summary>
        private string pingDataAreaPrompt;
        public string PingDataAreaPrompt
        {
            get => pingDataAreaPrompt;
        }

        private uint pingState;
        /// <summary>
        /// This is a private state code with 0 idle, 1 running, 2 stopping and 3 finished, as the
        /// start and stop commands show. It is never bound directly. Its setter only pushes the
        /// derived properties through StateChange.
        /// </summary>
        private uint PingState
        {
            get => pingState;
            set
            {
                pingState = value;
                StateChange();
            }
        }

        private uint scanState;

        /// <summary>
        /// This uses the same 0 to 3 codes as PingState, and it drives the scan buttons and the
        /// clear and save buttons when ModeState is 1.
        /// </summary>
        private uint ScanState
        {
            get => scanState;
            set
            {
                scanState = value;
                StateChange();
            }
        }

        private uint getTerminalState;

        /// <summary>
        /// This tracks fetching the terminal list: 0 means nothing fetched, 1 a fetch is in
        /// progress, and 2 the fetch is done and waiting for a choice. The value also picks the
        /// prompt text.
        /// </summary>
        private uint GetTerminalState
        {
            get => getTerminalState;
            set
            {
                if (value == 0)
                {
                    pingDataAreaPrompt = "待获取/输入IP信息";
                }
                else if (value == 1)
                {
                    pingDataAreaPrompt = "获取IP中";
                }
                else if (value == 2)
                {
                    pingDataAreaPrompt = "获取IP结束，待选择";
                }
                else
                {
                    // Any value above 2 throws before the field is written, so the stored state
                    // and the prompt stay as they were.
                    throw new Exception("未知状态");
                }

                // The prompt notification is raised before the field is assigned. It works because
                // the prompt text was already set just above.
                RaisePropertyChanged(() => PingDataAreaPrompt);
                getTerminalState = value;
                StateChange();
            }
        }

        private uint selectedTerminalState;
        /// <summary>
        /// This becomes 1 when CheckTerminal leaves at least one terminal ticked and 0 otherwise.
        /// It only hides the data-area prompt.
        /// </summary>
        private uint SelectedTerminalState
        {
            get => selectedTerminalState;
            set
            {
                selectedTerminalState = value;
                StateChange();
            }
        }
        #endregion

        #region 按钮是否可操作状态
        public bool IsTxtPingIPEnable
        {
            get { return true; }
        }
        /// <summary>
        /// When FunctionPingMethod is 0, IPs are entered by hand and fetching is always off. When
        /// it is 1, fetching is blocked while a fetch runs (GetTerminalState 1) and allowed only
        /// while pinging is idle or finished.
        /// </summary>
        public bool IsBtnGetTerminalEnable
        {
            get
            {
                if (GlobalConfig.FunctionPingMethod == 0)
                {
                    return false;
                }

                if (GlobalConfig.FunctionPingMethod == 1)
                {
                    if (GetTerminalState == 1)
                    {
                        return false;
                    }

                    if (PingState == 0 || PingState == 3)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public bool IsBtnAddIPEnable
        {
            get
            {
                if (PingState == 0 || PingState == 3)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Testing can start only when pinging is idle (0) or finished (3). With FunctionPingMethod
        /// 1, at least one fetched terminal must also be ticked. For example, PingState 3 with an
        /// empty CheckedTerminalList returns false.
        /// </summary>
        public bool IsBtnStartTestEnable
        {
            get
            {
                if (GlobalConfig.FunctionPingMethod == 0)
                {
                    if (PingState == 0 || PingState == 3)
                    {
                        return true;
                    }
                }
                else if (GlobalConfig.FunctionPingMethod == 1)
                {
                    if (PingState == 0 || PingState == 3)
                    {
                        // This reads the field rather than the PingModel property. Both refer to
                        // the same object, which is created in PingInit.
                        if (pingModel.CheckedTerminalList.Count == 0)
                        {
                            return false;
                        }

                        return true;
                    }
                }

                return false;
            }
        }
        public bool IsBtnStopTestEnable
        {
            get
            {
                if (PingState == 1)
                {
                    return true;
                }

                return false;
            }
        }
        public bool IsBtnStartScanEnable
        {
            get
            {
                if (ScanState == 0 || ScanState == 3)
                {
                    return true;
                }

                return false;
            }
        }
        public bool IsBtnStopScanEnable
        {
            get
            {
                if (ScanState == 1)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Saving is allowed only when the operation of the current mode has finished. For example,
        /// ModeState 1 with ScanState 3 returns true even if PingState is 1.
        /// </summary>
        public bool IsBtnSavePingDataEnable
        {
            get
            {
                if (ModeState == 0 && PingState == 3)
                {
                    return true;
                }
                else if (ModeState == 1 && ScanState == 3)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Clearing is blocked while either pinging or scanning is running (1) or stopping (2),
        /// whichever mode is shown.
        /// </summary>
        public bool IsBtnClearDataEnable
        {
            get
            {
                if (PingState == 1 ||
                    PingState == 2 ||
                    ScanState == 1 ||
                    ScanState == 2)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// With manual IPs, the prompt hides once any ping activity exists. With fetched terminals,
        /// an ongoing fetch forces the prompt visible, because it then shows the "fetching" text.
        /// After that, ping activity or a ticked terminal hides it.
        /// </summary>
        public Visibility IsDpPingDataAreaPromptVisible
        {
            get
            {
                if (GlobalConfig.FunctionPingMethod == 0)
                {
                    if (PingState == 1 ||
                        PingState == 2 ||
                        PingState == 3)
                    {
                        return Visibility.Hidden;
                    }
                }
                else if (GlobalConfig.FunctionPingMethod == 1)
                {
                    if (GetTerminalState == 1)
                    {
                        return Visibility.Visible;
                    }

                    if (PingState == 1 ||
                        PingState == 2 ||
                        PingState == 3 ||
                        SelectedTerminalState == 1)
                    {
                        return Visibility.Hidden;
                    }
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// The current-distance box can be edited only when FunctionGetDistanceMethod is 0. For any
        /// other value it is read-only.
        /// </summary>
        public bool IsTxtPingCurrentDistanceEnable
        {
            get
            {
                if (GlobalConfig.FunctionGetDistanceMethod == 0)
                {
                    return true;
                }
                else if (GlobalConfig.FunctionGetDistanceMethod == 1)
                {
                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// The forever-ping checkbox can be changed only while pinging is idle or finished,
        /// matching the rule for starting a test.
        /// </summary>
        public bool IsCbForeverPingEnable
        {
            get
            {
                if (PingState == 0)
                {
                    return true;
                }
                else if (PingState == 1)
                {
                    return false;
                }
                else if (PingState == 2)
                {
                    return false;
                }
                else if (PingState == 3)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region 界面事件触发
        /// <summary>
        /// The getter builds a RelayCommand around GoPingSetting when the field is null. A value
        /// assigned through the setter is returned instead.
        /// </summary>
        private RelayCommand goPingSettingCmd;
        public RelayCommand GoPingSettingCmd
        {
            get
            {
                if (goPingSettingCmd == null)
                { return new RelayCommand(() => GoPingSetting()); }
                return goPingSettingCmd;

            }

            set { goPingSettingCmd = value; }
        }

        private RelayCommand exportLogCommand;
        public RelayCommand ExportLogCommand
        {
            get
            {
                if (exportLogCommand == null)
                { return new RelayCommand(ExportLog); }
                return exportLogCommand;
            }

            set => exportLogCommand = value;
        }

        private RelayCommand helpDocCommand;
        public RelayCommand HelpDocCommand
        {
            get
            {
                if (helpDocCommand == null)
                { return new RelayCommand(ToHelpDoc); }
                return helpDocCommand;
            }

            set => helpDocCommand = value;
        }
        private RelayCommand goFunctionSettingCmd;
        public RelayCommand GoFunctionSettingCmd
        {
            get
            {
                if (goFunctionSettingCmd == null)
                { return new RelayCommand(() => GoFunctionSetting()); }
                return goFunctionSettingCmd;
            }
            set { goFunctionSettingCmd = value; }
        }

        /// <summary>
        /// The bound CheckBox is passed as the command parameter, so CheckTerminal can tell the
        /// select-all box apart from a terminal row.
        /// </summary>
        private RelayCommand<CheckBox> checkCmd;

        public RelayCommand<CheckBox> CheckCmd
        {
            get
            {
                if (checkCmd == null)
                    checkCmd = new RelayCommand<CheckBox>((obj) => CheckTerminal(obj));
                return checkCmd;
            }
            set { checkCmd = value; }
        }

        private RelayCommand getTerminalsCmd;
        public RelayCommand GetTerminalsCmd
        {
            get
            {
                if (getTerminalsCmd == null)
                {
                    // The fetch state goes 1 and then 2 around the awaited fetch. That disables
                    // the fetch button and shows the "fetching" prompt while it runs. PingModel is
                    // re-raised afterwards so the terminal list binding re-reads the new items.
                    getTerminalsCmd = new RelayCommand(async () =>
                    {
                        GetTerminalState = 1;

                        await pingModel.GetTerminals();

                        GetTerminalState = 2;

                        RaisePropertyChanged(() => PingModel);
                    });
                }
                return getTerminalsCmd;
            }
            set { getTerminalsCmd = value; }
        }

        private RelayCommand startPingTestCmd;
        public RelayCommand StartPingTestCmd
        {
            get
            {
                if (startPingTestCmd == null)
                {
                    startPingTestCmd = new RelayCommand(async () =>
                    {
                        // When results from a previous run exist, the user is offered a save
                        // first. If that save fails, its error is shown and the new test does not
                        // start, so the old data is not lost.
                        if (PingState == 3)
                        {
                            MessageBoxResult saveMessageBoxResult = MessageBoxX.Show("是否保存上一次测试的数据?", "是否保存数据",
                                Application.Current.MainWindow, MessageBoxButton.YesNo);
                            if (saveMessageBoxResult == MessageBoxResult.Yes)
                            {
                                bool isSaved = PingModel.SavePingResult(out string saveErrorMsg);
                                if (!isSaved)
                                {
                                    MessageBoxX.Show(saveErrorMsg, "");
                                    return;
                                }
                            }
                        }

                        {
                            // The IP text is validated before any state changes. An invalid entry
                            // only shows the model's message and leaves every state untouched.
                            bool isLegal = PingModel.CheckIPStr(out string checkErrorMsg);
                            if (isLegal)
                            {
                                PingModel.StartPingTime = DateTime.Now;
                                // StopPingTime is reset to the default DateTime and PingTime is
                                // blanked, so no duration from an earlier run is shown while this
                                // one runs.
                                PingModel.StopPingTime = new DateTime();

                                PingModel.PingTime = String.Empty;
                                // The previous state is kept so that a failed StartPingTest
                                // returns the buttons to what they were before, either idle or
                                // finished, instead of to a fixed value.
                                uint lastPingState = PingState;

                                PingState = 1;
                                StateChange();

                                // This await returns when the ping test ends. True marks the run
                                // finished (3) so it can be saved.
                                bool result = await PingModel.StartPingTest();
                                if (result)
                                {
                                    PingState = 3;
                                }
                                else
                                {
                                    PingState = lastPingState;
                                }
                                StateChange();
                            }
                            else
                            {
                                MessageBoxX.Show(checkErrorMsg, "");
                            }
                        }

                    });
                }
                return startPingTestCmd;

            }

            set { startPingTestCmd = value; }
        }

        private RelayCommand stopPingTestCmd;
        public RelayCommand StopPingTestCmd
        {
            get
            {
                if (stopPingTestCmd == null)
                {
                    stopPingTestCmd = new RelayCommand(async () =>
                    {

                        // The elapsed time is formatted with a day prefix only when it reaches a
                        // full day. For example, 1 day 2 h 3 min 4 s gives "1天02:03:04", and 1 h 2
                        // min 5 s gives "01:02:05".
                        PingModel.StopPingTime = DateTime.Now;
                        System.TimeSpan _timeSpan = PingModel.StopPingTime - PingModel.StartPingTime;

                        if (_timeSpan.Days > 0)
                        {
                            PingModel.PingTime = string.Format("{0}天{1:00}:{2:00}:{3:00}",
                                 _timeSpan.Days, _timeSpan.Hours, _timeSpan.Minutes, _timeSpan.Seconds);
                        }
                        else
                        {
                            PingModel.PingTime = string.Format("{0:00}:{1:00}:{2:00}", _timeSpan.Hours, _timeSpan.Minutes, _timeSpan.Seconds);
                        }

                        // State 2 is set during the awaited stop, which disables every start, stop
                        // and clear button. State 3 then makes the results savable.
                        PingState = 2;
                        await PingModel.StopPingTest();
                        PingState = 3;

                        StateChange();
                    });
                }
                return stopPingTestCmd;
            }
            set { stopPingTestCmd = value; }
        }

        private RelayCommand savePingResultCmd;
        public RelayCommand SavePingResultCmd
        {
            get
            {
                if (savePingResultCmd == null)
                {
                    savePingResultCmd = new RelayCommand(() =>
                    {
                        bool result;
                        string errorMsg;
                        // Mode 0 saves ping results and any other mode saves scan results. A
                        // failure whose message is empty shows nothing.
                        if (ModeState == 0)
                        {
                            result = PingModel.SavePingResult(out errorMsg);
                        }
                        else
                        {
                            result = ScanModel.SaveScanResult(out errorMsg);
                        }
                       
                        if (!result && !string.IsNullOrEmpty(errorMsg))
                        {
                            MessageBoxX.Show(errorMsg, "");
                        }
                    });
                }
                return savePingResultCmd;
            }

            set { savePingResultCmd = value; }
        }

        private RelayCommand clearPingResultCmd;

        public RelayCommand ClearPingResultCmd
        {
            get
            {
                if (clearPingResultCmd == null)
                {
                    clearPingResultCmd = new RelayCommand(() =>
                    {

                        // Both times are reset to the same default value, so the span is zero and
                        // the day branch below is never taken.
                        PingModel.StartPingTime = new DateTime();
                        PingModel.StopPingTime = new DateTime();

                        System.TimeSpan _timeSpan = PingModel.StopPingTime - PingModel.StartPingTime;

                        if (_timeSpan.Days > 0)
                        {
                            PingModel.PingTime = string.Format("{0}天{1:00}:{2:00}:{3:00}",
                                 _timeSpan.Days, _timeSpan.Hours, _timeSpan.Minutes, _timeSpan.Seconds);
                        }
                        else
                        {
                            PingModel.PingTime = string.Format("{0:00}:{0:00}:{0:00}", _timeSpan.Hours, _timeSpan.Minutes, _timeSpan.Seconds);
                        }

                        bool result;
                        string errorMsg;
                        if (ModeState == 0)
                        {
                            result = PingModel.ClearPingResult(out errorMsg);

                        }
                        else
                        {
                            // In scan mode, ScanModel is asked to clear only when a scan has
                            // finished. In any other scan state the clear counts as a success with
                            // nothing removed.
                            if (ScanState == 3)
                            {
                                result = ScanModel.ClearScanResult(out errorMsg);
                            }
                            else
                            {
                                result = true;
                                errorMsg = "";
                            }                           
                        }
                        // On success only the derived properties are refreshed. The state codes
                        // keep their values, so after a clear the save button still follows the
                        // old finished state.
                        if (result)
                        {
                            StateChange();
                        }
                        else
                        {
                            MessageBoxX.Show(errorMsg, "");
                        }
                    });
                }

                return clearPingResultCmd;
            }
            set { clearPingResultCmd = value; }
        }

        private RelayCommand addIPCmd;

        public RelayCommand AddIPCmd
        {
            get
            {
                if (addIPCmd == null)
                {
                    addIPCmd = new RelayCommand(() =>
                    {
                        // AddIP reads its input from the model's own bound fields. A refused entry
                        // shows the model's message and changes no state.
                        bool result = PingModel.AddIP(out string errorMsg);
                        if (result)
                        {
                            StateChange();
                        }
                        else
                        {
                            MessageBoxX.Show(errorMsg, "");
                        }
                    });
                }
                return addIPCmd;
            }
            set { addIPCmd = value; }
        }

        #endregion

        #region 界面变化
        /// <summary>
        /// The models are assigned to the fields without notification because this runs from the
        /// constructor, before any binding reads them. The states are then set through their
        /// setters, so the initial prompt text and the button states are computed.
        /// </summary>
        private void PingInit()
        {
            pingModel = new PingModel();
            scanModel = new ScanModel();

            PingState = 0;
            ScanState = 0;
            GetTerminalState = 0;

            // Terminal-fetch mode is forced on each time the view model is built, whatever value
            // GlobalConfig held before.
            GlobalConfig.FunctionPingMethod = 1;

            PingModel.StartPingTime = new DateTime();
            PingModel.StopPingTime = new DateTime();

            // This subscribes under the "SettingChange" token. The settings dialogs send their
            // notice through this token, and SettingChange reacts to the "FunctionSettingChange"
            // payload.
            Messenger.Default.Register<string>(this, "SettingChange", SettingChange);
        }

        /// <summary>
        /// The user picks a target folder first; cancelling or returning an empty path exits
        /// silently. Only Error.log and Info.log from the Log folder under the current directory
        /// are copied, and existing files in the target are overwritten.
        /// </summary>
        private void ExportLog()
        {
            string savePath = PingModel.SelectFolder();
            if (String.IsNullOrEmpty(savePath))
            {
                return;
            }
            string logPath = Environment.CurrentDirectory + "\\Log";
            if (!Directory.Exists(logPath))
            {
                MessageBoxX.Show("log日志不存在，请先进行测试", "");
                return;
            }
            DirectoryInfo directoryInfo = new DirectoryInfo(logPath);
            FileInfo[] fileInfos = directoryInfo.GetFiles();
            if (fileInfos.Length == 0)
            {
                MessageBoxX.Show("log日志不存在，请先进行测试", "");
                return;
            }

            foreach (var fileInfo in fileInfos)
            {
                //复制log文件
                if (fileInfo.Name.Equals("Error.log") || fileInfo.Name.Equals("Info.log"))
                {
                    File.Copy(fileInfo.FullName, Path.Combine(savePath, fileInfo.Name), true);
                }
            }
            MessageBoxX.Show("日志导出成功", "");
        }

        private void ToHelpDoc()
        {
            try
            {
                // The help file is looked up in the current working directory, not the
                // executable's folder, so the result depends on how the application was started.
                string path = Environment.CurrentDirectory + "\\帮助文档.docx";

                if (!File.Exists(path))
                {
                    MessageBox.Show("帮助文档不存在");
                    return;
                }

                // Starting a process with a document path opens the file in whatever application
                // the system has registered for it. Any failure is caught and its full exception
                // text is shown.
                System.Diagnostics.Process.Start(path);

            }
            catch (Exception ex)
            {
                MessageBox.Show("打开帮助文档失败：" + ex);
                return;
            }
        }

        /// <summary>
        /// The ping settings dialog is refused while a test is running or stopping, or while
        /// terminals are being fetched, so settings cannot change under a running operation.
        /// </summary>
        private void GoPingSetting()
        {
            if (PingState == 1 || PingState == 2)
            {
                MessageBoxX.Show("测试中，请在测试结束后修改设置", "");
                return;
            }

            if (getTerminalState == 1)
            {
                MessageBoxX.Show("获取设备中，请在获取结束后修改设置", "");
                return;
            }

            View.PingSetting pingSetting = new View.PingSetting();
            pingSetting.ShowDialog();
        }

        /// <summary>
        /// The function settings dialog is refused in the same cases as GoPingSetting. When it
        /// closes after a change, SettingChange recomputes the fetch state.
        /// </summary>
        private void GoFunctionSetting()
        {
            if (PingState == 1 || PingState == 2)
            {
                MessageBoxX.Show("测试中，请在测试结束后修改设置", "");
            }
            else if (getTerminalState == 1)
            {
                MessageBoxX.Show("获取设备中，请在获取结束后修改设置", "");
                return;
            }
            else
            {
                View.FunctionSetting functionSetting = new View.FunctionSetting();
                functionSetting.ShowDialog();
            }
        }

        /// <summary>
        /// The first entry of TerminalList is taken to be the select-all item. Clicking it copies
        /// its tick to every entry, including itself.
        /// </summary>
        private void CheckTerminal(CheckBox checkBox)
        {
            if (checkBox.Content.ToString() == "全选")
            {
                if (checkBox.IsChecked == true)
                {
                    pingModel.TerminalList.ForEach(t => t.IsChecked = true);
                }
                else
                {
                    pingModel.TerminalList.ForEach(t => t.IsChecked = false);
                }
            }

            List<PingTerminalItem> checkedTerminalList = new List<PingTerminalItem>();

            foreach (var item in pingModel.TerminalList)
            {
                if (item.IsChecked && item.Name != "全选")
                {
                    string ip = item.Name.Substring(0, item.Name.IndexOf("_"));
                    checkedTerminalList.Add(new PingTerminalItem(ip));
                }
            }

            // The checked list is rebuilt from scratch on every click, so unticking a row removes
            // it with no separate bookkeeping.
            pingModel.CheckedTerminalList = checkedTerminalList;
            // The count excludes the select-all entry. For example, with 4 entries and 3 ticked
            // terminals the select-all box is ticked, and with 2 ticked it is cleared.
            if (PingModel.CheckedTerminalList.Count == pingModel.TerminalList.Count - 1)
            {
                PingModel.TerminalList[0].IsChecked = true;
            }
            else
            {
                PingModel.TerminalList[0].IsChecked = false;
            }

            // PingModel is re-raised so the list and the select-all box redraw.
            // SelectedTerminalState is then updated, which decides whether the prompt stays
            // hidden.
            RaisePropertyChanged(() => PingModel);

            if (PingModel.CheckedTerminalList.Count == 0)
            {
                SelectedTerminalState = 0;
            }
            else
            {
                SelectedTerminalState = 1;
            }

            StateChange();
        }

        /// <summary>
        /// After a function-setting change, the fetch state becomes 2 only when fetch mode is on
        /// and terminals were already fetched. Otherwise it goes back to 0, which restores the
        /// "waiting for IP" prompt.
        /// </summary>
        private void SettingChange(string value)
        {
            switch (value)
            {
                case "FunctionSettingChange":
                    {
                        if (GlobalConfig.FunctionPingMethod == 1 && PingModel.TerminalCount != 0)
                        {
                            GetTerminalState = 2;
                        }
                        else
                        {
                            GetTerminalState = 0;
                        }
                    }
                    break;

                default:
                    break;
            }

            RaisePropertyChanged(() => IsTxtPingIPEnable);
            RaisePropertyChanged(() => IsBtnGetTerminalEnable);
            RaisePropertyChanged(() => IsBtnAddIPEnable);
            RaisePropertyChanged(() => IsBtnStartTestEnable);
            RaisePropertyChanged(() => IsBtnStopTestEnable);
            RaisePropertyChanged(() => IsBtnStartScanEnable);
            RaisePropertyChanged(() => IsBtnStopScanEnable);
            RaisePropertyChanged(() => IsBtnSavePingDataEnable);
            RaisePropertyChanged(() => IsBtnClearDataEnable);
            RaisePropertyChanged(() => IsDpPingDataAreaPromptVisible);
            RaisePropertyChanged(() => IsTxtPingCurrentDistanceEnable);
        }
        /// <summary>
        /// Every property raised here is computed from the state codes and has no notification of
        /// its own. Any new enable or visibility property must be added here so the view refreshes
        /// it.
        /// </summary>
        private void StateChange()
        {
            RaisePropertyChanged(() => IsTxtPingIPEnable);
            RaisePropertyChanged(() => IsBtnGetTerminalEnable);
            RaisePropertyChanged(() => IsBtnAddIPEnable);
            RaisePropertyChanged(() => IsBtnStartTestEnable);
            RaisePropertyChanged(() => IsBtnStopTestEnable);
            RaisePropertyChanged(() => IsBtnStartScanEnable);
            RaisePropertyChanged(() => IsBtnStopScanEnable);
            RaisePropertyChanged(() => IsBtnSavePingDataEnable);
            RaisePropertyChanged(() => IsBtnClearDataEnable);
            RaisePropertyChanged(() => IsDpPingDataAreaPromptVisible);
            RaisePropertyChanged(() => IsTxtPingCurrentDistanceEnable);
            RaisePropertyChanged(() => IsCbForeverPingEnable);
        }
        #endregion

        #region WiFi扫描
        private ScanModel scanModel; public ScanModel ScanModel
        {
            get
            {
                return scanModel;
            }
            set
            {
                scanModel = value;
                RaisePropertyChanged(() => ScanModel);
            }
        }

        private RelayCommand scanWiFiCmd;
        public RelayCommand ScanWiFiCmd
        {
            get
            {
                if (scanWiFiCmd == null)
                {
                    // Scanning reuses PingModel's start, stop and PingTime fields for its own
                    // elapsed time. A run that ends with false puts ScanState back to 0, not to
                    // its previous value.
                    scanWiFiCmd = new RelayCommand(async () =>
                    {
                        PingModel.StartPingTime = DateTime.Now;
                        PingModel.StopPingTime = new DateTime();
                        PingModel.PingTime = String.Empty;
                        ScanState = 1;
                        StateChange();

                        bool result = await ScanModel.StartScanSSID();
                        // ScanModel is re-raised after the await so bindings re-read the SSID
                        // results the model collected during the scan.
                        RaisePropertyChanged(() => ScanModel);
                        if (result)
                        {
                            ScanState = 3;
                        }
                        else
                        {
                            ScanState = 0;
                        }
                        StateChange();
                    });
                }
                return scanWiFiCmd;

            }

            set { scanWiFiCmd = value; }
        }

        private RelayCommand stopScanSSIDCmd;
        public RelayCommand StopScanSSIDCmd
        {
            get
            {
                if (stopScanSSIDCmd == null)
                {
                    stopScanSSIDCmd = new RelayCommand(async () =>
                    {
                        // The scan duration uses the same format as the ping stop command,
                        // measured from the start time set in ScanWiFiCmd.
                        PingModel.StopPingTime = DateTime.Now;
                        System.TimeSpan _timeSpan = PingModel.StopPingTime - PingModel.StartPingTime;

                        if (_timeSpan.Days > 0)
                        {
                            PingModel.PingTime = string.Format("{0}天{1:00}:{2:00}:{3:00}",
                                 _timeSpan.Days, _timeSpan.Hours, _timeSpan.Minutes, _timeSpan.Seconds);
                        }
                        else
                        {
                            PingModel.PingTime = string.Format("{0:00}:{1:00}:{2:00}", _timeSpan.Hours, _timeSpan.Minutes, _timeSpan.Seconds);
                        }

                        // State 2 is set during the awaited stop, which keeps scan, clear and save
                        // disabled. State 3 then allows saving the scan results.
                        ScanState = 2;
                        await ScanModel.StopScanSSID();
                        ScanState = 3;
                        StateChange();
                    });
                }
                return stopScanSSIDCmd;

            }

            set { stopScanSSIDCmd = value; }
        }



        #endregion
    }
}
