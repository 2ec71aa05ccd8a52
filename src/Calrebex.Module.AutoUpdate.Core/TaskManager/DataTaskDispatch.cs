/*
 * Runs queued tasks on their own background threads, at most a set number at once, fed by one
 * background dispatcher thread started in the constructor. Tasks are taken in the order they were
 * added. A task whose control is marked finished stops the dispatcher, so any task queued after it
 * never runs. Each running thread is tracked in a dictionary under a fresh GUID and removed when
 * its task ends, and IsFinish combines the stop flag with that dictionary being empty.
 */
using System.Collections.Concurrent;
using System.Threading;
using Calrebex.Module.AutoUpdate.Core.Common;
using Calrebex.Module.AutoUpdate.Core.Log;

namespace Calrebex.Module.AutoUpdate.Core.TaskManager
{
    /// <summary>
    /// 数据任务分派
    /// </summary>
    internal class DataTaskDispatch
    {
        private int _MaxThread = 1;
        private object _LockThread = "Calrebex.Module.DownLoadFile.TaskManager.DataTaskDispatch";
        private BlockingCollection<IDataTask> _BlockTasks = new BlockingCollection<IDataTask>();
        private bool _IsFinished = false;
        private ConcurrentDictionary<string, Thread> _DicCurrentThread = new ConcurrentDictionary<string, Thread>();
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="maxThread">所允许的最大线程数量</param>
        public DataTaskDispatch(int maxThread)
        {
            _MaxThread = maxThread;
            Thread thread = new Thread(DoDataTaskWork);
            thread.IsBackground = true;
            thread.Start();
        }
        public void AddTask(IDataTask taskItem)
        {
            try
            {
                _BlockTasks.TryAdd(taskItem);
            }
            catch (System.Exception ex)
            {
                LogHelper.Error($"ErrMsg: {ex.Message} \r\n Stacktrace: {ex.StackTrace}");
                throw;
            }
        }
        private void DoDataTaskWork()
        {
            while (true)
            {
                try
                {
                    // At the limit, waits 100 ms and checks again instead of taking a task.
                    if (_MaxThread <= _DicCurrentThread.Count)
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    // Blocks until a task is queued.
                    var taskItem = _BlockTasks.Take();
                    if (null == taskItem?.TaskControl || taskItem.TaskControl.IsCanceled)
                    {
                        continue;
                    }
                    if (taskItem.TaskControl.IsFinished)
                    {
                        _IsFinished = true;
                        return;
                    }
                    // The GUID replaces any TaskName set by the caller and keys the thread in the
                    // dictionary.
                    var taskName = Utils.NewGuid();
                    taskItem.TaskControl.TaskName = taskName;
                    Thread currentThread = new Thread(DoInstanceWork);
                    currentThread.IsBackground = true;
                    // Registered before Start, so the count already includes this thread when the
                    // loop next checks the limit, and IsFinish cannot see zero while it is
                    // starting.
                    _DicCurrentThread[taskName] = currentThread;
                    currentThread.Start(taskItem);

                }
                catch (System.Exception ex)
                {
                    LogHelper.Error($"ErrMsg: {ex.Message} \r\n Stacktrace: {ex.StackTrace}");
                }
            }
        }
        private void DoInstanceWork(object taskItem)
        {
            // Exceptions from DoWork are logged, not rethrown, and the finally block always frees
            // the slot.
            if (!(taskItem is IDataTask item))
            {
                return;
            }
            var taskName = item.TaskControl.TaskName;
            if(string.IsNullOrEmpty(taskName))
            {
                LogHelper.Error("taskName can't be null");
                return ;
            }
            try
            {
                try
                {
                    item.DoWork();
                }
                catch (System.Exception ex)
                {
                    LogHelper.Error($"ErrMsg: {ex.Message} \r\n Stacktrace: {ex.StackTrace}");
                }
            }
            finally
            {
                Thread thread;
                _DicCurrentThread.TryRemove(taskName, out thread);
            }

        }

        public bool IsBusy
        {
            get
            {
                return _DicCurrentThread.Count >= _MaxThread;
            }
        }
        public bool IsFinish
        {
            get
            {
                // The flag alone is not enough, because downloads started before the finish task
                // may still be running.
                return _IsFinished && (!(_DicCurrentThread.Count > 0));
            }
        }
    }
}
