namespace Calrebex.Module.AutoUpdate.Core.Model.Enum
{ 
    /// <summary>
    /// 更新步骤
    /// </summary>
    public enum EUpdateStep
    {
        /// <summary>
        /// 未开始,0%
        /// </summary>
        Start = 0,
        /// <summary>
        /// 下载,10%
        /// </summary>
        Download = 1,
        /// <summary>
        /// 解压,40%
        /// </summary>
        Decompress = 2,
        /// <summary>
        /// 复制文件,50%
        /// </summary>
        CopyFile = 3,
        /// <summary>
        /// 完成,100%
        /// </summary>
        Finish = 4,
    } 
}
