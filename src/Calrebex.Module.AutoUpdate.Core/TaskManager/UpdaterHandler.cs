/*
 * Performs the download, extract and copy steps of an update and reports each step through a
 * ProgressDataCallBack as ProgressDataEvent objects carrying step, status, total and finished
 * counts. DownloadFile fetches the package into the temp path, splitting files over 100 MiB into
 * part downloads that are merged afterwards, and checks the MD5. DeCompress extracts the archive
 * with SharpCompress, then CopyUnZipFiles or CopySingleFile moves the results into SavePath and
 * removes temporary files. The step methods taking an MTaskControl report Failed, log and rethrow
 * on an exception. One lazily created instance is shared through Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Calrebex.Module.AutoUpdate.Core.Common;
using Calrebex.Module.AutoUpdate.Core.EventHandler;
using Calrebex.Module.AutoUpdate.Core.Log;
using Calrebex.Module.AutoUpdate.Core.Model;
using Calrebex.Module.AutoUpdate.Core.Model.Enum;
using SharpCompress.Archives;
using static Calrebex.Module.AutoUpdate.Core.Common.FileHelper;

namespace Calrebex.Module.AutoUpdate.Core.TaskManager
{
    /// <summary>
    /// 更新处理者
    /// </summary>
    internal class UpdaterHandler
    {
        /// <summary>
        /// 获取实例对象
        /// </summary>
        public static UpdaterHandler Instance
        {
            get
            {
                // Delegates to InstanceHolder, whose Lazy creates the instance on first access.
                return InstanceHolder<UpdaterHandler>.Instance;
            }
        }

        /// <summary>
        /// 文件下载分片大小
        /// </summary>
        private static readonly int _PacketSize = 104857600;

        /// <summary>
        /// 下载最大重试次数
        /// </summary>
        private static readonly int _MaxRetryTimes = 5;

        /// <summary>
        /// 每次下载文件大小
        /// </summary>
        private readonly int _PerDownloadFileSize = 1024 * 1024;

        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="taskControl"></param>
        /// <param name="fileDownloadInfo"></param>
        public bool DownloadFile(MTaskControl taskControl, MFileDownloadInfo fileDownloadInfo)
        {
            // Declared before the try so the catch can report the counts reached before a failure.
            int allCount = 0;
            int finishCount = 0;

            // Shared lock for the per-part callbacks, which all update the same captured
            // finishCount.
            object synLock = new object();

            try
            {
                // Reports the step start with zero counts, before the size is known.
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.Download, EDataStatus.None, allCount, finishCount, fileDownloadInfo.IdetifyName);
                Directory.CreateDirectory(fileDownloadInfo.TempSavePath);
                // Convert.ToInt32 throws OverflowException for files above Int32.MaxValue bytes;
                // that lands in the catch, which reports Failed and rethrows.
                allCount = Convert.ToInt32(GetFileContentLength(fileDownloadInfo.DownloadUrl));
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.Download, EDataStatus.Progressing, allCount, finishCount, fileDownloadInfo.IdetifyName);
                #region 分片下载
                //最大分片数
                int packetCount = allCount / _PacketSize + (allCount % _PacketSize == 0 ? 0 : 1);
                int startPos = 0;
                int endPos = 0;

                // packetCount is a ceiling division: 262144000 bytes (250 MiB) gives two full 100
                // MiB parts plus a remainder, so 3. A file of 100 MiB or less gives 1 and takes
                // the sequential branch.
                if (packetCount > 1)
                {
                    //线程池设置为5
                    DataTaskDispatch taskDispatch = new DataTaskDispatch(5);
                    for (int i = 0; i < packetCount; i++)
                    {
                        startPos = _PacketSize * i;
                        endPos = (_PacketSize * (i + 1)) - 1;
                        // Only the last part needs clamping. With 262144000 bytes, part 2 would
                        // end at 314572799 and is clamped to 262143999, giving ranges 0–104857599,
                        // 104857600–209715199 and 209715200–262143999.
                        endPos = endPos >= allCount ? allCount - 1 : endPos;

                        // Each part gets its own MTaskControl. Its callback adds the part's
                        // reported FinishCount to the shared total under synLock and raises an
                        // overall Download progress event on the caller's callback.
                        IDataTask multiPartTask = new MultiPartDownloadTask(new MTaskControl() { TaskName = $"DownloadFile_Task{i}", CallBack = new ProgressDataCallBack(delegate(ProgressDataEvent dataEvent) {
                            lock (synLock)
                            {
                                finishCount += dataEvent.FinishCount;
                                this.SetDataCallBack(taskControl.CallBack,EUpdateStep.Download, EDataStatus.Progressing, allCount, finishCount, fileDownloadInfo.IdetifyName);
                            }
                        })});

                        // Each part has its own file, named by GetTempFileName with the part
                        // index; MergeTemporaryZips later reads these files in index order.
                        multiPartTask.SetData<MultiPartDownload>(new MultiPartDownload() { Url = fileDownloadInfo.DownloadUrl, SavePath = GetTempFileName(fileDownloadInfo.TempSaveFilePath, i), Start = startPos, End = endPos });

                        taskDispatch.AddTask(multiPartTask);
                    }

                    //完成组装临时文件回调
                    IDataTask finishTask = new FinishTask(new MTaskControl() { TaskName = $"DownloadFile_Finish", IsFinished = true });
                    // The finish task is queued after all part tasks; the loop below then blocks
                    // this thread, polling taskDispatch.IsFinish every 10 ms.
                    taskDispatch.AddTask(finishTask);

                    //等待长传任务完成
                    while (!taskDispatch.IsFinish)
                    {
                        Thread.Sleep(10);
                    }

                    //组装临时文件
                    this.MergeTemporaryZips(fileDownloadInfo.TempSaveFilePath, packetCount);
                }
                else
                {
                    //使用最大分片下载，减少分块文件时引起的CPU飙高
                    int maxPacketSize = allCount / _PerDownloadFileSize + (allCount % _PerDownloadFileSize == 0 ? 0 : 1);
                    // Sequential path: the file is fetched in 1 MiB ranges written in place into
                    // the single temp file. For example, 2621440 bytes gives 3 ranges starting at
                    // 0, 1048576 and 2097152. The last requested end can lie past the file end;
                    // under HTTP range rules the server sends only the bytes that exist.
                    for (int i = 0; i < maxPacketSize; i++)
                    {
                        startPos = _PerDownloadFileSize * i;
                        endPos = (_PerDownloadFileSize * (i + 1)) - 1;

                        // startPos doubles as the seek offset, so each chunk lands at its own
                        // position, and the first call, with offset 0, recreates the file.
                        int stepSize = DownloadFile(fileDownloadInfo.DownloadUrl, fileDownloadInfo.TempSaveFilePath, startPos, endPos, startPos);

                        // finishCount grows by the bytes actually received, so the final allCount
                        // == finishCount check catches short responses.
                        finishCount += stepSize;
                        this.SetDataCallBack(taskControl.CallBack,EUpdateStep.Download, EDataStatus.Progressing, allCount, finishCount, fileDownloadInfo.IdetifyName);
                    }
                }
                #endregion

                //下载完成且通过MD5值校验
                EDataStatus status = allCount == finishCount 
                    && FileHelper.MD5EncryptFile(fileDownloadInfo.TempSaveFilePath) == fileDownloadInfo.FileMD5 ? EDataStatus.Sucessed : EDataStatus.Failed;
                // Success needs both the byte total to equal the Content-Length and the MD5 string
                // from FileHelper to match FileMD5 exactly. Either mismatch reports Failed and
                // returns false without throwing.
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.Download, status, allCount, finishCount, fileDownloadInfo.IdetifyName);
                return status == EDataStatus.Sucessed;
            }
            catch (Exception ex)
            {
                LogHelper.Error($"ErrMsg: {ex.Message} \r\n Stacktrace: {ex.StackTrace}");
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.Download, EDataStatus.Failed, allCount, finishCount, fileDownloadInfo.IdetifyName);
                // Rethrows after the Failed event, so callers still receive the original
                // exception.
                throw;
            }
        }

        /// <summary>
        /// 获取主临时文件名
        /// </summary>
        /// <param name="filePath">目标路径</param>
        /// <param name="index">分片下标</param>
        /// <returns></returns>
        private string GetTempFileName(string filePath, int index)
        {
            // The part file name is the target's folder, plus its name without extension, plus
            // "_index.tmp"; for example, C:\t\pkg.zip with index 1 gives C:\t\pkg_1.tmp.
            return $"{Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath))}_{index}.tmp";
        }

        /// <summary>
        /// 合并临时分片文件
        /// </summary>
        /// <param name="filePath">目标路径</param>
        /// <param name="count">分片数</param>
        /// <returns></returns>
        private bool MergeTemporaryZips(string filePath, int count)
        {
            // FileMode.Create truncates any existing target, so the merged file holds only the
            // parts appended below.
            using (Stream secFs = new FileStream(filePath, FileMode.Create)) //合成文件存放目录
            {
                using (BinaryWriter dfsBw = new BinaryWriter(secFs, Encoding.UTF8))
                {
                    for (int i = 0; i < count; i++)
                    {
                        string file = GetTempFileName(filePath, i);
                        // Parts are opened in index order 0..count-1, so the byte order matches
                        // the ranges assigned in DownloadFile; a missing part file throws
                        // FileNotFoundException.
                        using (FileStream fs = new FileStream(file, FileMode.Open)) // 待合并文件存放目录
                        {
                            using (BinaryReader br = new BinaryReader(fs))
                            {
                                // Each part is read whole into memory (up to 100 MiB) and written
                                // as raw bytes; the writer's UTF8 encoding does not apply to byte
                                // arrays.
                                dfsBw.Write(br.ReadBytes((int)fs.Length));
                                br.Close();
                                fs.Close();
                            }
                        }
                        // Each part file is deleted right after being appended, so after a failure
                        // midway the earlier parts are already gone.
                        File.Delete(file);
                    }
                    dfsBw.Close();
                    secFs.Close();
                }
            }

            // Returns true unconditionally; failures surface only as exceptions.
            return true;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="downUrl">下载地址</param>
        /// <param name="saveFilePath">目标地址</param>
        /// <param name="startPos">起始下载位置</param>
        /// <param name="endPos">结束下载位置</param>
        /// <param name="seekOffset">文件设置偏移值位置</param>
        /// <returns></returns>
        public int DownloadFile(string downUrl, string saveFilePath, int startPos, int endPos, int seekOffset)
        {
            int retryTimes = 0;
            int progressStart = 0;

            while (true)
            {
                try
                {
                    HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(downUrl);
                    // AddRange with two ints requests the inclusive byte range startPos–endPos, so
                    // 0–1048575 asks for 1048576 bytes.
                    httpReq.AddRange(startPos, endPos);

                    // ReadWriteTimeout bounds each stream read or write at 15 s and Timeout bounds
                    // GetResponse at 10 s. Either expiry throws and counts as a failed attempt.
                    httpReq.ReadWriteTimeout = 15000;//默认时间为15秒5*3000
                    httpReq.Timeout = 10000;  //默认超时时间为10秒
                    using (HttpWebResponse httpRep = httpReq.GetResponse() as HttpWebResponse)
                    {
                        using (Stream input = httpRep.GetResponseStream())
                        {
                            //每次缓冲内容的字节数组
                            byte[] bytes = new byte[262144];
                            int osize = -1; //每次读取的数据

                            // Reset on every attempt, so a retried range is counted from zero and
                            // bytes from a failed partial attempt are not counted twice; the retry
                            // rewrites from the same seekOffset.
                            progressStart = 0;
                            //首段从头写起，清空上次遗留的临时文件
                            using (Stream output = new FileStream(saveFilePath, seekOffset == 0 ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                            {
                                output.Seek(seekOffset, SeekOrigin.Begin);
                                while ((osize = input.Read(bytes, 0, bytes.Length)) != 0)
                                {
                                    output.Write(bytes, 0, osize);
                                    progressStart += osize;
                                }
                                output.Close();
                            }
                            input.Close();
                            httpRep.Close();
                        }
                    }
                    break;
                }
                catch (Exception ex)
                {
                    // The post-increment check against _MaxRetryTimes (5) means failures 1–5 retry
                    // silently and the sixth logs and rethrows, so at most six requests are made
                    // per range.
                    if (retryTimes++ == _MaxRetryTimes)
                    {
                        LogHelper.Error($"ErrMsg: {ex.Message} \r\n Stacktrace: {ex.StackTrace}");
                        throw;
                    }
                    continue;
                }
            }

            // Returns the bytes written by the successful attempt, which the caller adds to its
            // progress total.
            return progressStart;
        }

        /// <summary>
        /// 获取下载文件长度
        /// </summary>
        /// <param name="downloadUrl"></param>
        /// <returns></returns>
        private long GetFileContentLength(string downloadUrl)
        {
            long contentLength = 0;
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(downloadUrl);
                // Sends a plain request and reads only the response headers before disposing the
                // response.
                myReq.Timeout = 20000;
                using (HttpWebResponse response = (HttpWebResponse)myReq.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        contentLength = response.ContentLength;
                        // A missing length (ContentLength -1) or a zero-byte file counts as an
                        // error, so this method returns only a positive length.
                        if (contentLength <= 0)
                        {
                            throw new Exception("Failed to get file size");
                        }
                    }
                    else
                    {
                        throw new Exception("Server return failure,StatusCode:" + response.StatusCode);
                    }
                }
            }
            catch (Exception)
            {
                // Every failure, including the two exceptions thrown above, is replaced by this
                // generic message, so the status code and the inner cause are not kept.
                throw new Exception("Unable to connect to download address");
            }
            return contentLength;
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="taskControl"></param>
        /// <param name="fileDownloadInfo"></param>
        /// <returns></returns>
        public bool DeCompress(MTaskControl taskControl, MFileDownloadInfo fileDownloadInfo)
        {
            int allCount = 0;
            int finishCount = 0;

            try
            {
                //解压时文件是否存在都覆盖
                SharpCompress.Common.ExtractionOptions extractionOptions = new SharpCompress.Common.ExtractionOptions()
                {
                    Overwrite = true,
                    ExtractFullPath = true
                };
                // This is the downloaded archive; ArchiveFactory.Open detects its format from the
                // file content.
                string filePath = fileDownloadInfo.TempSaveFilePath;

                var readerOptions = new SharpCompress.Readers.ReaderOptions();
                // Entry names are decoded with Encoding.Default, the system's default encoding,
                // which matters for archives whose names are not stored as UTF-8.
                readerOptions.ArchiveEncoding = new SharpCompress.Common.ArchiveEncoding()
                {
                    Default = Encoding.Default,
                };

                using (var archive = SharpCompress.Archives.ArchiveFactory.Open(filePath, readerOptions))
                {
                    this.SetDataCallBack(taskControl.CallBack, EUpdateStep.Decompress, EDataStatus.None, allCount, finishCount, fileDownloadInfo.IdetifyName);

                    // Directory entries are skipped, so allCount counts files only;
                    // ExtractFullPath creates the folders as files are written.
                    var entries = archive.Entries.Where(entry => !entry.IsDirectory);
                    allCount = entries.Count();

                    // With CreateTempDecomSaveDir set, files extract into a subfolder named after
                    // the archive, for example ...\TY.Update\pkg for pkg.rar. Otherwise they
                    // extract straight into TempSavePath.
                    string unTempZipSavePath = fileDownloadInfo.CreateTempDecomSaveDir ? Path.Combine(fileDownloadInfo.TempSavePath, Path.GetFileNameWithoutExtension(fileDownloadInfo.TempSaveFilePath)) : fileDownloadInfo.TempSavePath;

                    foreach (var entry in entries)
                    {
                        // finishCount is post-incremented, so each Progressing event reports the
                        // entries completed before the current one: 3 entries report 0, 1, 2, then
                        // the final event reports 3.
                        this.SetDataCallBack(taskControl.CallBack, EUpdateStep.Decompress, EDataStatus.Progressing, allCount, finishCount++, fileDownloadInfo.IdetifyName);
                        entry.WriteToDirectory(unTempZipSavePath, extractionOptions);
                    }

                    // An empty archive gives 0 == 0 and counts as success.
                    EDataStatus status = allCount == finishCount ? EDataStatus.Sucessed : EDataStatus.Failed;
                    this.SetDataCallBack(taskControl.CallBack, EUpdateStep.Decompress, status, allCount, finishCount, fileDownloadInfo.IdetifyName);

                    return status == EDataStatus.Sucessed;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error($"ErrMsg: {ex.Message} \r\n Stacktrace: {ex.StackTrace}");
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.Decompress, EDataStatus.Failed, allCount, finishCount, fileDownloadInfo.IdetifyName);
                throw;
            }
        }

        /// <summary>
        /// 复制解压的文件到目标路径
        /// </summary>
        /// <param name="taskControl"></param>
        /// <param name="fileDownloadInfo"></param>
        /// <returns></returns>
        public bool CopyUnZipFiles (MTaskControl taskControl, MFileDownloadInfo fileDownloadInfo)
        {
            int allCount = 0;
            int finishCount = 0;

            bool isSucceed = false;

            try
            {
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.CopyFile, EDataStatus.None, allCount, finishCount, fileDownloadInfo.IdetifyName);

                // Always reads from the subfolder named after the archive without extension under
                // TempSavePath.
                string unTempZipSavePath = Path.Combine(fileDownloadInfo.TempSavePath, Path.GetFileNameWithoutExtension(fileDownloadInfo.TempSaveFilePath));
                
                // The count drives both the progress events and the final status comparison.
                allCount = this.GetFilesCount(unTempZipSavePath);
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.CopyFile, EDataStatus.Progressing, allCount, finishCount, fileDownloadInfo.IdetifyName);

                //拷贝文件
                isSucceed = FolderDepthCopy(unTempZipSavePath, fileDownloadInfo.SavePath, true, taskControl.CallBack, allCount, ref finishCount, fileDownloadInfo.IdetifyName);

                // The reported status compares counts, but the return value is FolderDepthCopy's
                // result, which is true whenever it does not throw.
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.CopyFile, allCount == finishCount ? EDataStatus.Sucessed : EDataStatus.Failed, allCount, finishCount, fileDownloadInfo.IdetifyName);

                // Removes the downloaded archive only after the copy; File.Delete does not throw
                // when the file is already gone.
                File.Delete(fileDownloadInfo.TempSaveFilePath);
            }
            catch (Exception ex)
            {
                LogHelper.Error($"ErrMsg: {ex.Message} \r\n Stacktrace: {ex.StackTrace}");
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.CopyFile, EDataStatus.Failed, allCount, finishCount, fileDownloadInfo.IdetifyName);
                throw;
            }

            return isSucceed;
        }

        /// <summary>
        /// 拷贝单文件
        /// </summary>
        /// <param name="taskControl"></param>
        /// <param name="fileDownloadInfo"></param>
        public void CopySingleFile(MTaskControl taskControl, MFileDownloadInfo fileDownloadInfo)
        {
            // Fixed at 1, since exactly one file is moved.
            int allCount = 1;
            int finishCount = 0;

            try
            {
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.CopyFile, EDataStatus.None, allCount, finishCount, fileDownloadInfo.IdetifyName);
                if (!Directory.Exists(fileDownloadInfo.SavePath))
                {
                    Directory.CreateDirectory(fileDownloadInfo.SavePath);
                }
                // The destination keeps the temp file's name, and File.Copy with overwrite
                // replaces any existing file there.
                string destName = Path.Combine(fileDownloadInfo.SavePath, Path.GetFileName(fileDownloadInfo.TempSaveFilePath));
                File.Copy(fileDownloadInfo.TempSaveFilePath, destName, true);
                // DeleteFile retries and gives up without throwing, so a locked temp file does not
                // fail this step.
                DeleteFile(fileDownloadInfo.TempSaveFilePath);
                finishCount++;
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.CopyFile, EDataStatus.Sucessed, allCount, finishCount, fileDownloadInfo.IdetifyName);
            }
            catch (Exception ex)
            {
                LogHelper.Error($"ErrMsg: {ex.Message} \r\n Stacktrace: {ex.StackTrace}");
                this.SetDataCallBack(taskControl.CallBack, EUpdateStep.CopyFile, EDataStatus.Failed, allCount, finishCount, fileDownloadInfo.IdetifyName);
                throw;
            }

        }

        /// <summary>
        /// 深度拷贝目录
        /// </summary>
        /// <param name="srcFolder">源文件目录</param>
        /// <param name="dstFolder">目的文件目录</param>
        /// <param name="overwrite">是否覆盖</param>
        /// <param name="dataCallBack">进度回调</param>
        /// <param name="allCount">总进度</param>
        /// <param name="finishCount">完成总进度</param>
        /// <returns></returns>
        private bool FolderDepthCopy(string srcFolder, string dstFolder, bool overwrite, ProgressDataCallBack dataCallBack, int allCount, ref int finishCount, string idetifyName)
        {
            try
            {
                if (!Directory.Exists(dstFolder))
                {
                    Directory.CreateDirectory(dstFolder);
                }

                // Moves the tree rather than copying it: each file is copied and then deleted,
                // subfolders are handled recursively, and the emptied source folder is removed
                // last.
                DirectoryInfo srcFolderInfo = new DirectoryInfo(srcFolder);
                FileSystemInfo[] fileSystemInfos = srcFolderInfo.GetFileSystemInfos();

                foreach (FileSystemInfo fsi in fileSystemInfos)
                {
                    if (fsi is DirectoryInfo)
                    {
                        // finishCount is passed by ref, so nested levels add to the same counter
                        // that the top caller reads afterwards.
                        FolderDepthCopy(fsi.FullName, Path.Combine(dstFolder, fsi.Name), overwrite, dataCallBack, allCount, ref finishCount, idetifyName);
                    }
                    else
                    {
                        string destName = Path.Combine(dstFolder, fsi.Name);
                        File.Copy(fsi.FullName, destName, overwrite);
                        DeleteFile(fsi.FullName);
                        finishCount++;
                        this.SetDataCallBack(dataCallBack, EUpdateStep.CopyFile, EDataStatus.Progressing, allCount, finishCount, idetifyName);
                    }
                }
                // Directory.Delete without recursion needs the folder to be empty. If DeleteFile
                // gave up on a file here, it throws IOException, which the catch reports as Failed
                // and rethrows.
                Directory.Delete(srcFolder);
            }
            catch (Exception ex)
            {
                LogHelper.Error($"ErrMsg: {ex.Message} \r\n Stacktrace: {ex.StackTrace}");
                // In nested calls, each level's catch reports Failed and rethrows, so one error
                // can produce several Failed events.
                this.SetDataCallBack(dataCallBack, EUpdateStep.CopyFile, EDataStatus.Failed, allCount, finishCount, idetifyName);
                throw;
            }

            return true;
        }

        //删除零时文件
        /// <summary>
        /// 删除零时文件
        /// </summary>
        /// <param name="path"></param>
        private void DeleteFile(string path)
        {
            // Clearing attributes first lets read-only files be deleted. It makes up to six
            // attempts with a 10 ms pause after each failure, then logs and returns without
            // throwing.
            int retryTimes = 0;
            while (true)
            {
                try
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                    break;
                }
                catch (Exception ex)
                {
                    Thread.Sleep(10);
                    if (retryTimes++ == _MaxRetryTimes)
                    {
                        LogHelper.Error($"{ex.Message.ToString()}");
                        break;
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// 获取目录文件总数
        /// </summary>
        /// <param name="path">目录文件</param>
        /// <returns></returns>
        private int GetFilesCount(string path)
        {
            System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(path);
            return FileHelper.GetFilesCount(directory);
        }

        #region 回调进度
        /// <summary>
        /// Builds a full progress event; ?.Invoke skips a null callback, so every step can run
        /// without a listener.
        /// </summary>
        private void SetDataCallBack(ProgressDataCallBack dataCallBack, EUpdateStep step, EDataStatus status, int allCount, int finishCount,string identifyName)
        {
            ProgressDataEvent eventRe = new ProgressDataEvent()
            {
                Status = status,
                AllCount = allCount,
                FinishCount = finishCount,
                Value = step,
                ID = identifyName
            };
            dataCallBack?.Invoke(eventRe);
        }

        /// <summary>
        /// Public variant for events without counts; AllCount and FinishCount are not set here.
        /// </summary>
        public void SetDataCallBack(ProgressDataCallBack dataCallBack, EUpdateStep step, EDataStatus status,string identifyName)
        {
            ProgressDataEvent eventRe = new ProgressDataEvent()
            {
                Status = status,
                Value = step,
                ID = identifyName
            };
            dataCallBack?.Invoke(eventRe);
        }
        #endregion

        /// <summary>
        /// 单例持有者
        /// </summary>
        /// <typeparam name="T"></typeparam>
        private static class InstanceHolder<T> where T : new()
        {
            /// <summary>
            /// 延迟创建的实例
            /// </summary>
            private static readonly Lazy<T> _instance = new Lazy<T>(() => Activator.CreateInstance<T>());

            /// <summary>
            /// 获取实例对象
            /// </summary>
            public static T Instance
            {
                get
                {
                    // Lazy<T> in its default thread-safe mode runs the factory once, even under
                    // concurrent first access, so every caller shares one instance.
                    return _instance.Value;
                }
            }
        }
    }
}
