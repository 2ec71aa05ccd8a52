namespace Calrebex.Module.AutoUpdate.Core.Model
{
    /// <summary>
    /// Paths and checks for downloading one package. ZipFileUpdater sets CreateTempDecomSaveDir
    /// from the extension of TempSaveFilePath: true only for ".rar" and ".plug", false for every
    /// other extension.
    /// </summary>
    public class MFileDownloadInfo
    {
        /// <summary>
        /// 标识名
        /// </summary>
        public string IdetifyName;

        /// <summary>
        /// 文件校验
        /// </summary>
        public string FileMD5;

        /// <summary>
        /// 文件大小
        /// </summary>
        public string FileSize;

        /// <summary>
        /// 下载链接
        /// </summary>
        public string DownloadUrl;

        /// <summary>
        /// 源文件存放保存文件目录
        /// </summary>
        public string SaveFilePath;

        /// <summary>
        /// 源文件存放保存包目录
        /// </summary>
        public string SavePath;

        /// <summary>
        /// 临时文件存目路径
        /// </summary>
        public string TempSavePath;

        /// <summary>
        /// 临时文件存放保存包文件目录
        /// </summary>
        public string TempSaveFilePath;

        /// <summary>
        /// 是否创建临时解压目标文件夹
        /// </summary>
        public bool CreateTempDecomSaveDir;
    }
}
