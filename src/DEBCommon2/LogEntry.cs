/*
 * Immutable log record: type and message are fixed at construction, and Exception stays null
 * unless the three-argument constructor supplies one.
 */
using System;

namespace DEBCommon2
{
    public class LogEntry
    {
        public LogType Type
        {
            get;
            private set;
        }

        public string Message
        {
            get;
            private set;
        }

        public Exception Exception
        {
            get;
            private set;
        }

        public LogEntry(LogType type, string message)
        {
            Type = type;
            Message = message;
        }

        public LogEntry(LogType type, string message, Exception exception)
        {
            Type = type;
            Message = message;
            Exception = exception;
        }
    }
}
