/*
 * Updates single files whose extension is among the listed attributes, which AutoUpdater's
 * reflection lookup matches against. It downloads the file, copies it into place, then records the
 * package in PlugManager.
 */
using Calrebex.Module.AutoUpdate.Core.Attributes;
using Calrebex.Module.AutoUpdate.Core.Common;
using Calrebex.Module.AutoUpdate.Core.Log;
using Calrebex.Module.AutoUpdate.Core.Model;
using Calrebex.Module.AutoUpdate.Core.Model.Enum;
using Calrebex.Module.AutoUpdate.Core.PlugUtils;

namespace Calrebex.Module.AutoUpdate.Core.TaskManager
{
    /// <summary>
    /// 普通文件更新器
    /// </summary>
    [FileExtension(".exe")]
    [FileExtension(".xml")]
    [FileExtension(".mp4")]
    [FileExtension(".apk")]
    [FileExtension(".dmg")]
    [FileExtension(".msi")]
    [FileExtension(".json")]
    [FileExtension(".txt")]
    internal class FileUpdater : IUpdater
    {
        /// <summary>
        /// 执行正在更新
        /// </summary>
        public void DoUpdate(MTaskControl taskControl, PlugPackageInfo packageInfo)
        {
            var info = PlugManager.GetMFileDownloadInfo(packageInfo);
            // When the download fails, nothing is copied and the package is not recorded.
            if (!UpdaterHandler.Instance.DownloadFile(taskControl, info))
            {
                return;
            }
            UpdaterHandler.Instance.CopySingleFile(taskControl, info);
            // Runs only after the copy.
            PlugManager.AddOrUpdate(packageInfo);
        }
    }
}
