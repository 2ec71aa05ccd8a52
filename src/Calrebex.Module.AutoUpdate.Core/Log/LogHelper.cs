/*
 * Sends Info and Error messages, as plain strings without exception details, to the NLog logger
 * named "FileLogger", which both methods share through one static field.
 */
using NLog;

namespace Calrebex.Module.AutoUpdate.Core.Log
{
    /// <summary>
    /// 日志帮助类，写入NLog的"FileLogger"记录器
    /// </summary>
    internal class LogHelper
    {
        static readonly Logger log = LogManager.GetLogger("FileLogger");

        public static void Info(string info)
        {
            log.Info(info);
        }

        public static void Error(string info)
        {
            log.Error(info);
        }
    }
}
