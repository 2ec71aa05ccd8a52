/*
 * Runs one package's update through the updater chosen for its extension, then reports the Finish
 * step for that package's identity through UpdaterHandler. SetData must supply the PlugPackageInfo
 * before DoWork, because DoWork reads its Identity.
 */
using Calrebex.Module.AutoUpdate.Core.Model;
using Calrebex.Module.AutoUpdate.Core.Model.Enum;

namespace Calrebex.Module.AutoUpdate.Core.TaskManager
{
    /// <summary>
    /// 下载文件任务
    /// </summary>
    internal class DownloadFileTask : IDataTask
    {
        MTaskControl _TaskControl;
        IUpdater _Updater;
        PlugPackageInfo _PlugPackageInfo;
        public DownloadFileTask(MTaskControl taskControl, IUpdater updater)
        {
            _TaskControl = taskControl;
            _Updater = updater;
        }
        public MTaskControl TaskControl
        {
            get
            {
                return _TaskControl;
            }
        }

        public void DoWork()
        {
            _Updater.DoUpdate(_TaskControl, _PlugPackageInfo);
            // Reported once DoUpdate returns, whichever way DoUpdate ended.
            UpdaterHandler.Instance.SetDataCallBack(_TaskControl.CallBack, EUpdateStep.Finish, EDataStatus.Finish, _PlugPackageInfo.Identity);
        }

        public void SetData<T>(T data)
        {
            // Data of any other type is ignored.
            if (data is PlugPackageInfo packageInfo)
            {
                _PlugPackageInfo = packageInfo;
            }
        }
    }
}
