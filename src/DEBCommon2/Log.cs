/*
 * Process-wide log. One static instance collects entries in a list that only Clear empties, raises
 * OnEntryAdded synchronously after each add, and raises OnLogCleared after clearing. The connector
 * writes through it and exposes its events, and the console program prints each added message.
 * ExceptionToString formats an exception and its chain of inner exceptions as text.
 */
using System;
using DEBCommon2;
using System.Collections.Generic;

namespace DEBCommon2
{
    public class Log
    {
        /// <summary>
        /// Created when the class initializes; the private constructor prevents any other instance.
        /// </summary>
        private static Log _singleton = new Log();

        public event LogEventHandler OnLogCleared;

        public event LogEntryEventHandler OnEntryAdded;

        public static Log Instance
        {
            get  { return _singleton;   }
        }

        List<LogEntry> _entries = new List<LogEntry>();
        
        /// <summary>
        /// Returns the live list, so callers both see and can change the stored entries.
        /// </summary>
        public List<LogEntry> Entries
        {
            get{return _entries;}
        }

        private Log()
        {
        }
    
        public void AddEntry(LogType type, string message)
        {
            LogEntry entry = new LogEntry(type, message);
            _entries.Add(entry);
            // Handlers run on the adding thread before AddEntry returns, so a slow handler delays
            // the caller that logs.
            if(OnEntryAdded != null) OnEntryAdded(this, entry);
        }

        public void AddEntry(LogType type, string message, Exception exception)
        {
            LogEntry entry = new LogEntry(type, message, exception);
            _entries.Add(entry);
            if(OnEntryAdded != null) OnEntryAdded(this, entry);
        }

        public void AddInformation(string message)
        {
            AddEntry(LogType.Information, message);
        }

        public void AddError(string message, Exception ex)
        {
            AddEntry(LogType.Error, message, ex);
        }

        public void AddError(string message)
        {
            AddEntry(LogType.Error, message);
        }

        public void Clear()
        {
            _entries.Clear();
            if(OnLogCleared != null) OnLogCleared(this);
        }

        /// <summary>
        /// Writes one delimited block per exception, outermost first, and follows InnerException
        /// until it is null. For example, an exception with one inner exception yields two blocks
        /// separated by a blank line.
        /// </summary>
        public static string ExceptionToString(Exception exception)
        {
            string exceptionString = "";
            
            exceptionString += "==============================\r\n";
            exceptionString += "Type:    " + exception.GetType() + "\r\n";
            exceptionString += "Message: " + exception.Message + "\r\n";
            exceptionString += exception.StackTrace + "\r\n";
            exceptionString += "==============================\r\n";

            Exception innerException = exception.InnerException;

            while(innerException != null)
            {
                exceptionString += "\r\n";
                exceptionString += "==============================\r\n";
                exceptionString += "Type:    " + innerException.GetType() + "\r\n";
                exceptionString += "Message: " + innerException.Message + "\r\n";
                exceptionString += innerException.StackTrace + "\r\n";
                exceptionString += "==============================\r\n";
                innerException = innerException.InnerException;
            }

            return exceptionString;            
        }
    }
}
