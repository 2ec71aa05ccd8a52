/*
 * Checks installed plug packages for newer versions and downloads the ones found, using a task
 * dispatcher that runs one thread per download. CheckVersion narrows the caller's request list to
 * packages that have an upgrade and saves that list as JSON to the update config path, which
 * GetSoftwareUpgradeList reads back. DoUpdateTask checks each request again and queues a download
 * task for each upgradable package whose file extension has an updater. It then queues a finish
 * task, and a polling thread calls the caller's action once the dispatcher reports all work done.
 * Both calls refresh PlugManager's mapping first.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Calrebex.Module.AutoUpdate.Core.Attributes;
using Calrebex.Module.AutoUpdate.Core.Common;
using Calrebex.Module.AutoUpdate.Core.EventHandler;
using Calrebex.Module.AutoUpdate.Core.Log;
using Calrebex.Module.AutoUpdate.Core.Model;
using Calrebex.Module.AutoUpdate.Core.Model.Enum;
using Calrebex.Module.AutoUpdate.Core.PlugUtils;
using Calrebex.Module.AutoUpdate.Core.TaskManager;
using CalrebexCloudIfLib;

namespace Calrebex.Module.AutoUpdate.Core
{
    public class AutoUpdater
    {
        /// <summary>
        /// Passed to each DataTaskDispatch as its limit of concurrently running download threads.
        /// </summary>
        private int _MaxTaskThread = 5;

        /// <summary>
        /// Receives a whole percentage after each request is checked; with 4 requests it gets 25,
        /// 50, 75 and 100.
        /// </summary>
        public Action<int> CheckVersionProgressEvent;

        /// <param name="maxTaskThread">最大任务线程数量，对应最大下载任务数量</param>
        public AutoUpdater(int maxTaskThread = 5)
        {
            _MaxTaskThread = maxTaskThread;
        }
        public BaseRsp Login(string userName, string password)
        {
            var rsp = CalrebexCloudHelper.UserLogin(userName, password, "1.0");
            // Copies the cloud login response fields one-to-one onto BaseRsp.
            return new BaseRsp
            {
                Success = rsp.success,
                ErrorCode = rsp.errorCode,
                ErrorMsg = rsp.errorMsg,
                Timestamp = rsp.t
            };
        }
        /// <summary>
        /// The ref list is replaced with only the requests that have an upgrade, and that filtered
        /// list is written to the config file even when it is empty; returns true if any request
        /// remained.
        /// </summary>
        public bool CheckVersion(ref IList<SoftwareUpgradeReq> verUpgradeReqs)
        {
            PlugManager.Mapping();
            var verReqs = new List<SoftwareUpgradeReq>();
            int i = 0;
            foreach (var item in verUpgradeReqs)
            {
                PlugPackageInfo packageInfo = null;
                if (PlugManager.CheckForUpgrade(new SoftwareVerUpgradeReqParas() { softwareIdentity = item.SoftwareIdentity, softwareVersion = PlugManager.GetVersionByIdentity(item.SoftwareIdentity) }, item.SavePath, out packageInfo))
                {
                    verReqs.Add(item);
                }
                ++i;
                if (null != CheckVersionProgressEvent)
                {
                    // i counts the items checked so far, so the value reaches 100 on the last one;
                    // the loop body runs only when Count is above zero, so there is no division by
                    // zero.
                    CheckVersionProgressEvent(i * 100 / verUpgradeReqs.Count);
                }
            }
            verUpgradeReqs = verReqs;
            var plugJsonPath = FilePathHelper.GetUpdatePlugConfig();
            FileHelper.WriteJsonFile(
                plugJsonPath,
                JsonConvert.SerializeObject(verUpgradeReqs));
            return verReqs.Count > 0;
        }

        /// <summary>
        /// finishNotifyEvent runs on a thread-pool thread, not the caller's, after the queued
        /// downloads end.
        /// </summary>
        public void DoUpdateTask(IList<SoftwareUpgradeReq> verUpgradeReqs, Action finishNotifyEvent)
        {
            PlugManager.Mapping();
            var filesToUpdate = new List<PlugPackageInfo>();

            DataTaskDispatch taskDispatch = new DataTaskDispatch(_MaxTaskThread);
            foreach (var item in verUpgradeReqs)
            {
                PlugPackageInfo packageInfo = null;
                // Each request is checked again here, so a request whose upgrade no longer applies
                // is skipped.
                if (!PlugManager.CheckForUpgrade(new SoftwareVerUpgradeReqParas() { softwareIdentity = item.SoftwareIdentity, softwareVersion = PlugManager.GetVersionByIdentity(item.SoftwareIdentity)}, item.SavePath, out packageInfo))
                {
                    continue;
                }
                filesToUpdate.Add(packageInfo);

                var updateTask = CreateDownloadTask(packageInfo, item.DataCallBack);
                if (null != updateTask)
                {
                    taskDispatch.AddTask(updateTask);
                }
            }
            // Added last, and the dispatcher takes tasks in queue order, so it stops only after
            // every download above has been started. It is queued even when there are no
            // downloads, so the notify still fires.
            var task = CreateFinishTask();
            taskDispatch.AddTask(task);
            TaskFinishNotify(taskDispatch, finishNotifyEvent);
        }
        private void TaskFinishNotify(DataTaskDispatch taskDispatch, Action taskFinishEvent)
        {
            Task.Run(() =>
            {
                // Polls every 10 ms until the finish task has been taken and no download thread
                // remains.
                while (!taskDispatch.IsFinish)
                {
                    System.Threading.Thread.Sleep(10);
                }
                if (null != taskFinishEvent)
                {
                    taskFinishEvent();
                }
            });
        }
        private IDataTask CreateDownloadTask(PlugPackageInfo packageInfo, ProgressDataCallBack dataCallBack)
        {
            // The dispatcher later overwrites this TaskName with a GUID.
            var control = new MTaskControl {
                TaskName = packageInfo.Identity,
                CallBack = dataCallBack
            };
            var extension = Path.GetExtension(packageInfo.FileName);
            var update = CreateUpdater(extension);
            // An extension with no matching updater is reported to the callback as Failed at the
            // Start step and gets no task.
            if (null == update)
            {
                dataCallBack?.Invoke(new ProgressDataEvent { ID = packageInfo.Identity, AllCount = 0, FinishCount = 0, Status = EDataStatus.Failed, Value = EUpdateStep.Start });
                LogHelper.Info($"Not support type of \"{extension}\"");
                return null;
            }
            var task = new DownloadFileTask(control, update);
            task.SetData(packageInfo);
            return task;
        }
        private IDataTask CreateFinishTask()
        {
            var control = new MTaskControl { IsFinished = true, TaskName = "task_finish" };
            return new FinishTask(control);
        }
        private IUpdater CreateUpdater(string fileExtension)
        {
            // Looks for a type implementing IUpdater whose FileExtension attributes include this
            // extension, which Path.GetExtension returns with its dot. The match is
            // case-sensitive, so ".EXE" does not match ".exe". Each call creates a new instance.
            var types = Assembly.GetExecutingAssembly().GetTypes();
            foreach (var type in types)
            {
                Type interfaceItem = typeof(IUpdater);
                if (!interfaceItem.IsAssignableFrom(type))
                {
                    continue;
                }
                var customAttributes = type.GetCustomAttributes(typeof(FileExtensionAttribute));
                if (null == customAttributes)
                {
                    continue;
                }
                foreach (var customAttribute in customAttributes)
                {
                    var item = customAttribute as FileExtensionAttribute;
                    if (null != item)
                    {
                        if (true == item?.TypeName.Equals(fileExtension))
                        {
                            return Activator.CreateInstance(type) as IUpdater;
                        }
                    }
                }
            }
            return null;
        }
        public IList<SoftwareUpgradeReq> GetSoftwareUpgradeList()
        {
            IList<SoftwareUpgradeReq> result = null;
            var path = FilePathHelper.GetUpdatePlugConfig();
            if (File.Exists(path))
            {
                // A missing file, or JSON that deserializes to null, both yield an empty list.
                result = JsonConvert.DeserializeObject<List<SoftwareUpgradeReq>>(File.ReadAllText(path));
            }
            if(null == result)
            {
                return new List<SoftwareUpgradeReq>();
            }
            return result;
        }
    }
}
