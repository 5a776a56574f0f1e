namespace DEBCommon2
{
    public enum LogType
    {
        Information,
        Error
    }

    /// <summary>
    /// LogEntryEventHandler also passes the entry; LogEventHandler passes only the log.
    /// </summary>
    public delegate void LogEventHandler(Log log);

    public delegate void LogEntryEventHandler(Log log, LogEntry entry);
}
