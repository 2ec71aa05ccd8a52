/*
 * Gives the assembly six static calls named after the NLog levels, all writing to one shared
 * logger that the static constructor creates before any method runs. Each method has the same
 * shape: it returns at once when its level is off, and otherwise chooses the NLog overload with or
 * without an exception.
 */
using System;
using NLog;

namespace JalveNia.Base
{
    /// <summary>
    /// Thin wrapper over one NLog logger. Each level is checked first, so nothing reaches NLog when
    /// that level is off. An exception, when given, is logged together with the message.
    /// </summary>
    internal class LogHelper
    {
        /// <summary>
        /// Readonly, so only the static constructor can assign it, and every method writes through
        /// this one instance.
        /// </summary>
        static readonly Logger log;

        static LogHelper()
        {
            // Output depends on the NLog configuration having a rule that matches "FileLogger";
            // without one, nothing is written.
            log = LogManager.GetLogger("FileLogger");
        }

        /// <summary>
        /// Because ex is optional and defaults to null, a caller may pass only a message, and a
        /// null ex selects the message-only overload.
        /// </summary>
        public static void Trace(string info, Exception ex=null)
        {
            if (log.IsTraceEnabled)
            {
                if (ex == null)
                {
                    log.Trace(info);
                }
                else
                {
                    // NLog takes the exception first and the message second, the reverse of this
                    // method's parameter order.
                    log.Trace(ex, info);
                }
            }
        }
        public static void Info(string info, Exception ex = null)
        {
            if (log.IsInfoEnabled)
            {
                if (ex == null)
                {
                    log.Info(info);
                }
                else
                {
                    log.Info(ex, info);
                }
            }
        }

        public static void Debug(string info, Exception ex = null)
        {
            if (log.IsDebugEnabled)
            {
                if (ex == null)
                {
                    log.Debug(info);
                }
                else
                {
                    log.Debug(ex, info);
                }
            }
        }

        public static void Warn(string info, Exception ex = null)
        {
            if (log.IsWarnEnabled)
            {
                if (ex == null)
                {
                    log.Warn(info);
                }
                else
                {
                    log.Warn(ex, info);
                }
            }
        }

        public static void Error( string info, Exception ex = null)
        {
            if (log.IsErrorEnabled)
            {
                if (ex == null)
                {
                    log.Error(info);
                }
                else
                {
                    log.Error(ex, info);
                }
            }
        }

        /// <summary>
        /// Same as the other levels; this method is silent unless the configuration enables Fatal
        /// for this logger.
        /// </summary>
        public static void Fatal(string info, Exception ex = null)
        {
            if (log.IsFatalEnabled)
            {
                if (ex == null)
                {
                    log.Fatal(info);
                }
                else
                {
                    log.Fatal(ex, info);
                }
            }
        }
    }
}
