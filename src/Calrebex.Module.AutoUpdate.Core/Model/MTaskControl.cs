using Calrebex.Module.AutoUpdate.Core.EventHandler;

namespace Calrebex.Module.AutoUpdate.Core.Model
{
    /// <summary>
    /// 任务控制
    /// </summary>
    public class MTaskControl
    {
        /// <summary>
        /// 是否取消
        /// </summary>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsFinished { get; set; }

        /// <summary>
        /// 任务名
        /// </summary>
        public string TaskName { get; set; }

        /// <summary>
        /// 回调
        /// </summary>
        public ProgressDataCallBack CallBack { get; set; }
    }
}
