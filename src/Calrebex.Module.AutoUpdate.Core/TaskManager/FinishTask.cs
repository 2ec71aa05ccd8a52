/*
 * Marks the end of a dispatch queue: the dispatcher stops when it takes a task whose control has
 * IsFinished set and does not call its DoWork, so DoWork and SetData do nothing.
 */
using Calrebex.Module.AutoUpdate.Core.Model;

namespace Calrebex.Module.AutoUpdate.Core.TaskManager
{
    /// <summary>
    /// 结束任务
    /// </summary>
    internal class FinishTask : IDataTask
    {
        MTaskControl _TaskControl;
        public MTaskControl TaskControl
        {
            get
            {
                return _TaskControl;
            }
        }
        public FinishTask(MTaskControl taskControl)
        {
            _TaskControl = taskControl;
        }
        public void DoWork()
        {
        }
        public void SetData<T>(T data)
        {
        }
    }
}
