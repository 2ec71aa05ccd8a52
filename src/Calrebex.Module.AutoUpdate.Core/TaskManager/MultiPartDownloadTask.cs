/*
 * Downloads one byte range of a file in sequential 1 MiB pieces and reports progress to the
 * control's callback after each piece; the range comes from SetData.
 */
using Calrebex.Module.AutoUpdate.Core.EventHandler;
using Calrebex.Module.AutoUpdate.Core.Log;
using Calrebex.Module.AutoUpdate.Core.Model;

namespace Calrebex.Module.AutoUpdate.Core.TaskManager
{
    /// <summary>
    /// 多段下载文件
    /// </summary>
    internal class MultiPartDownloadTask : IDataTask
    {
        const int _PerPackageSize = 1048576; // 每次下载1M 2^20 = 1048576
        MTaskControl _TaskControl;
        MultiPartDownload _MultiPartDownload;
        public MTaskControl TaskControl
        {
            get
            {
                return _TaskControl;
            }
        }
        /// <summary>
        /// Given a finish task in the constructor so that its dispatcher thread exits; DoWork does
        /// not use it.
        /// </summary>
        DataTaskDispatch _TaskDispatch = new DataTaskDispatch(4);
        public MultiPartDownloadTask(MTaskControl TaskControl)
        {
            _TaskControl = TaskControl;
            //未使用的分派器放入结束任务，使其线程退出
            _TaskDispatch.AddTask(new FinishTask(new MTaskControl() { IsFinished = true }));
        }
        public void DoWork()
        {
            // Without a control, or a range set through SetData, nothing is downloaded.
            if (null == _TaskControl || null == _MultiPartDownload)
            {
                return;
            }
            #region 直接顺序下载
            // Both ends are inclusive. Start 0 and End 2500000 give 2500001 bytes, which is 2 full
            // pieces plus a remainder, so 3 pieces: 0–1048575, 1048576–2097151 and
            // 2097152–2500000.
            int totalLength = _MultiPartDownload.End - _MultiPartDownload.Start + 1;
            int packageCounts = totalLength / _PerPackageSize + (0 == totalLength % _PerPackageSize ? 0 : 1);

            int finishCount = 0;
            for (int i = 0; i < packageCounts; i++)
            {
                int startPos = _MultiPartDownload.Start + i * _PerPackageSize;// 格式 startCount- endCount ，头尾都在范围之内
                int endPos = _MultiPartDownload.Start + (i + 1) * _PerPackageSize - 1;
                // Clamps the last piece to End.
                endPos = endPos < _MultiPartDownload.End ? endPos : _MultiPartDownload.End;
                int progressCount = UpdaterHandler.Instance.DownloadFile(_MultiPartDownload.Url, _MultiPartDownload.SavePath, startPos, endPos, finishCount);
                finishCount += endPos - startPos + 1;
                // Only FinishCount is set, to the value DownloadFile returned for this piece.
                _TaskControl.CallBack?.Invoke(new ProgressDataEvent { FinishCount = progressCount });
            }
            #endregion
        }

        public void SetData<T>(T data)
        {
            if (data is MultiPartDownload multiPartDownload)
            {
                _MultiPartDownload = multiPartDownload;
            }
        }
    }
}
