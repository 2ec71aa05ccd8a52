/*
 * Runs an archive-package update through the shared UpdaterHandler in three steps: download,
 * extract and copy. It applies to the extensions listed in the FileExtension attributes. A step
 * that returns false ends the update quietly, and exceptions from the handler propagate. The
 * package is recorded in PlugManager only after all three steps succeed.
 */
using SharpCompress.Common;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Calrebex.Module.AutoUpdate.Core.Attributes;
using Calrebex.Module.AutoUpdate.Core.Common;
using Calrebex.Module.AutoUpdate.Core.Model;
using Calrebex.Module.AutoUpdate.Core.PlugUtils;

namespace Calrebex.Module.AutoUpdate.Core.TaskManager
{
    /// <summary>
    /// 压缩文件升级类
    /// </summary>
    [FileExtension(".zip")]
    [FileExtension(".plug")]
    [FileExtension(".rar")]
    [FileExtension(".7zip")]
    [FileExtension(".Gzip")]
    [FileExtension(".tar")]
    class ZipFileUpdater : IUpdater
    {
        /// <summary>
        /// 执行升级
        /// </summary>
        /// <param name="taskControl"></param>
        public void DoUpdate(MTaskControl taskControl, PlugPackageInfo packageInfo)
        {
            //1.下载文件
            MFileDownloadInfo fileDownloadInfo = this.GetMFileDownloadInfo(packageInfo);

            if (!UpdaterHandler.Instance.DownloadFile(taskControl, fileDownloadInfo))
            {
                // False here means the size or MD5 check failed; the downloaded temp file is left
                // in place.
                return;
            }

            //2.解压文件
            if (!UpdaterHandler.Instance.DeCompress(taskControl, fileDownloadInfo))
            {
                return;
            }

            //3.复制文件夹下所有内容至目标路径
            if (!UpdaterHandler.Instance.CopyUnZipFiles(taskControl, fileDownloadInfo))
            {
                return;
            }
            //正确下载的包，才记上包信息
            PlugManager.AddOrUpdate(packageInfo);
        }

        /// <summary>
        /// 获取更新文件信息
        /// </summary>
        /// <param name="packageInfo"></param>
        /// <returns></returns>
        private MFileDownloadInfo GetMFileDownloadInfo(PlugPackageInfo packageInfo)
        {
            //2.准备需要的参数
            MFileDownloadInfo fileDownloadInfo = PlugManager.GetMFileDownloadInfo(packageInfo);
            // Path.GetExtension keeps the dot and the switch compares case-sensitively, so only
            // lowercase ".rar" and ".plug" extract into a subfolder named after the archive.
            string extension = Path.GetExtension(fileDownloadInfo.TempSaveFilePath);
            switch (extension)
            {
                case ".rar":
                case ".plug":
                    fileDownloadInfo.CreateTempDecomSaveDir = true;
                    break;
                default:
                    fileDownloadInfo.CreateTempDecomSaveDir = false;
                    break;
            }

            return fileDownloadInfo;
        }
    }
}
