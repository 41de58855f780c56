/*
 * Writes messages to the Windows event log under a source name that Init stores in a static field,
 * so Init has to run before any WriteLog call. Each WriteLog overload takes the same static lock
 * around its single EventLog.WriteEntry call, so writes from different threads happen one at a
 * time.
 */
using System.Diagnostics;

namespace Prinenix
{
    internal class EventLogger
    {
        /// <summary>
        /// Created with the class, so every thread locks the same object.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Passed as the event source to every WriteEntry call, so all entries appear under the
        /// application name given to Init.
        /// </summary>
        private static string LogSource = string.Empty;
        private static string LogType = string.Empty;
        
        public static void Init(string ApplicationName, string LoggerTypeName)
        {
            EventLogger.LogSource = ApplicationName;
            EventLogger.LogType = LoggerTypeName;
        }

        public static void WriteLog(string message, EventLogEntryType EntryType, int eventID, short category)
        {
            if (locker == null)
                locker = new object();

            lock (locker)
            {
                 EventLog.WriteEntry(EventLogger.LogSource, message, EntryType, eventID, category);
            }
        }

        public static void WriteLog(string message, EventLogEntryType EntryType, int eventID)
        {
            if (locker == null)
                locker = new object();

            lock (locker)
            {
                EventLog.WriteEntry(EventLogger.LogSource, message, EntryType, eventID);
            }
        }
        
        public static void WriteLog(string message, EventLogEntryType EntryType)
        {
            if (locker == null)
                locker = new object();

            lock (locker)
            {
                // With no event ID from the caller, every entry from this overload gets ID 1.
                EventLog.WriteEntry(EventLogger.LogSource, message, EntryType, 1);
            }
        }

        public static void WriteLog(UnknownExceptionHandler.ErrorData data, EventLogEntryType EntryType)
        {
            if (locker == null)
                locker = new object();

            lock (locker)
            {
                // Lays out the five ErrorData fields as labelled lines (type, member name, source
                // path, line number, description), one per line, joined with CRLF.
                string message = string.Format("错误类型：{0}\r\n" +
                    "错误类成员名称：{1}\r\n" +
                    "源文件路径：{2}\r\n" +
                    "源文件行号：{3}\r\n" +
                    "错误描述：{4}\r\n" +
                    "",
        data.ExceptionType, data.ExceptionClassName, data.ExceptionSourceFilePath
        , data.ExceptionSourceLineNumber, data.ExceptionMessage);
                // The source line number doubles as the event ID, so errors raised from the same
                // line share an ID. WriteEntry accepts IDs only from 0 to 65535 and throws outside
                // that range.
                EventLog.WriteEntry(EventLogger.LogSource, message, EntryType, data.ExceptionSourceLineNumber);
            }
        }
    }
}
