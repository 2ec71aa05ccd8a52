namespace Calrebex.Module.AutoUpdate.Core.Model
{
    /// <summary>
    /// 基础响应
    /// </summary>
    public class BaseRsp
    {
        /// <summary>
        /// 成功失败
        /// </summary>
        public bool Success;

        /// <summary>
        /// 错误码
        /// </summary>
        public string ErrorCode;

        /// <summary>
        /// 错误反馈
        /// </summary>
        public string ErrorMsg;

        /// <summary>
        /// 状态
        /// </summary>
        public string Status;

        /// <summary>
        /// 时间戳
        /// </summary>
        public long Timestamp;
    }
}
