namespace Calrebex.Module.AutoUpdate.Core.Model.Enum
{
    /// <summary>
    /// Status carried by ProgressDataEvent; Sucessed and Finish are separate values, so callers
    /// must test each one they handle.
    /// </summary>
    public enum EDataStatus
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 进行中
        /// </summary>
        Progressing,
        /// <summary>
        /// 成功
        /// </summary>
        Sucessed,
        /// <summary>
        /// 失败
        /// </summary>
        Failed,
        /// <summary>
        /// 完成
        /// </summary>
        Finish,
    }
}
