/*
 * Contract for an updater that performs one update of a given plugin package, using the task
 * control object supplied by the caller.
 */
using Calrebex.Module.AutoUpdate.Core.EventHandler;
using Calrebex.Module.AutoUpdate.Core.Model;

namespace Calrebex.Module.AutoUpdate.Core.TaskManager
{
    internal interface IUpdater
    {
        /// <summary>
        /// 更新执行
        /// </summary>
        /// <param name="taskControl"></param>
        /// <param name="packageInfo"></param>
        void DoUpdate(MTaskControl taskControl, PlugPackageInfo packageInfo);
    }
}
