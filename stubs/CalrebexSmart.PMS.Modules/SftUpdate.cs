// REPLACEMENT for the maker's update dialog (CalrebexSmart.PMS.Modules.SftUpdate), which is not
// to be had: a small Windows Forms form built on the library's AutoUpdater. When shown it checks
// the software identity, downloads an upgrade if there is one, shows the progress events, then
// closes. Only the members that JalveNia calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calrebex.Module.AutoUpdate.Core;
using Calrebex.Module.AutoUpdate.Core.Model;
using Calrebex.Module.AutoUpdate.Core.Model.Enum;
using Newtonsoft.Json;

namespace CalrebexSmart.PMS.Modules
{
    public class SftUpdate : Form
    {
        private readonly string _version;
        private readonly string _softwareIdentity;
        private readonly string _savePath;
        private readonly Label _lblStatus = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly ProgressBar _progress = new ProgressBar { Dock = DockStyle.Top };
        private bool _downloadResult;
        private bool _installResult;

        public SftUpdate(string version, string softwareIdentity, string softwareName)
        {
            _version = version;
            _softwareIdentity = softwareIdentity;
            _savePath = Path.Combine(Path.GetTempPath(), softwareIdentity + "_Update");
            Text = softwareName + " " + version;
            Width = 420;
            Height = 130;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(_progress);
            Controls.Add(_lblStatus);
            _lblStatus.Text = "检查更新…";
            Shown += (sender, e) => Task.Run(() => CheckAndDownload());
        }

        private void CheckAndDownload()
        {
            try
            {
                var updater = new AutoUpdater { CheckVersionProgressEvent = percent => ShowProgress("检查更新…", percent) };
                IList<SoftwareUpgradeReq> list = new List<SoftwareUpgradeReq>
                {
                    new SoftwareUpgradeReq
                    {
                        SoftwareIdentity = _softwareIdentity,
                        SoftwareVersion = _version,
                        SavePath = _savePath,
                        DataCallBack = e => ShowProgress($"{e.Value} {e.Status}", e.AllCount == 0 ? 0 : (int)(e.FinishCount * 100L / e.AllCount))
                    }
                };
                if (updater.CheckVersion(ref list))
                {
                    bool downloaded = false;
                    list[0].DataCallBack += e => downloaded |= Equals(e.Value, EUpdateStep.Download) && e.Status == EDataStatus.Sucessed;
                    using (var finished = new ManualResetEventSlim())
                    {
                        updater.DoUpdateTask(list, () => finished.Set());
                        finished.Wait();
                    }
                    _downloadResult = downloaded && IsNewer(RecordedVersion(), _version);
                }
            }
            catch (Exception ex)
            {
                ShowProgress(ex.Message, 0);
            }
            BeginInvoke(new Action(Close));
        }

        /// <summary>The version that the library recorded for this identity in pluginfos.json.</summary>
        private string RecordedVersion()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pluginfos.json");
            var packages = File.Exists(path) ? JsonConvert.DeserializeObject<List<PlugPackageInfo>>(File.ReadAllText(path)) : null;
            return packages?.FirstOrDefault(p => p.Identity == _softwareIdentity)?.Version;
        }

        private static bool IsNewer(string recorded, string current)
        {
            return Version.TryParse(recorded, out var a) && Version.TryParse(current, out var b) && a > b;
        }

        private void ShowProgress(string text, int percent)
        {
            BeginInvoke(new Action(() =>
            {
                _lblStatus.Text = text;
                _progress.Value = Math.Max(0, Math.Min(100, percent));
            }));
        }

        public bool GetDownloadResult()
        {
            return _downloadResult;
        }

        /// <summary>Starts the newest file of the downloaded package.</summary>
        public void Install()
        {
            try
            {
                var package = new DirectoryInfo(_savePath).GetFiles("*", SearchOption.AllDirectories)
                    .OrderByDescending(f => f.LastWriteTimeUtc).First();
                _installResult = Process.Start(package.FullName) != null;
            }
            catch (Exception)
            {
                _installResult = false;
            }
        }

        public bool GetInstallResult()
        {
            return _installResult;
        }
    }
}
