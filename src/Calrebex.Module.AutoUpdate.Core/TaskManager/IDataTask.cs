using Calrebex.Module.AutoUpdate.Core.Model;

namespace Calrebex.Module.AutoUpdate.Core.TaskManager
{
    /// <summary>
    /// A task receives its input through SetData before DoWork runs; TaskControl exposes its
    /// control state.
    /// </summary>
    internal interface IDataTask 
    {
        /// <summary>
        /// 任务控制信息
        /// </summary>
        MTaskControl TaskControl { get; }
        /// <summary>
        /// 任务执行
        /// </summary>
        void DoWork();
        /// <summary>
        /// 设置任务的参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        void SetData<T>(T data);
    }
}
