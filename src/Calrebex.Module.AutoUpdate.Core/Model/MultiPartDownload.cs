namespace Calrebex.Module.AutoUpdate.Core.Model
{
    /// <summary>
    /// One byte range of a download. Start and End are int offsets.
    /// </summary>
    class MultiPartDownload
    {
        /// <summary>
        /// 下载地址
        /// </summary>
        public string Url;
        /// <summary>
        /// 临时文件保存路径
        /// </summary>
        public string SavePath;
        /// <summary>
        /// 开始位置
        /// </summary>
        public int Start;
        /// <summary>
        /// 结束位置
        /// </summary>
        public int End;

    }
}
