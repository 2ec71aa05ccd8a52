using System;
using Calrebex.Module.AutoUpdate.Core.Model.Enum;

namespace Calrebex.Module.AutoUpdate.Core.EventHandler
{
    /// <summary>
    /// Progress payload passed to ProgressDataCallBack; FinishCount and AllCount are plain counts,
    /// so a caller derives a percentage itself, e.g. 3 of 12 gives 25%.
    /// </summary>
    public class ProgressDataEvent : EventArgs
    {
        /// <summary>
        /// 标识
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 对应进度数据任务返回的数据
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// 当前完成数量
        /// </summary>
        public int FinishCount { get; set; }
        /// <summary>
        /// 总数量
        /// </summary>
        public int AllCount { get; set; } 
        /// <summary>
        /// 当前任务状态
        /// </summary>
        public EDataStatus Status { get; set; } 
    }
}
