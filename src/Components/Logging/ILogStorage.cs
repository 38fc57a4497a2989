/*
 * Declares a store of log entries that adds, clears, ticks and stores them, with events for added
 * and cleared logs. It keeps plain and collapsed counts for all logs, warnings and errors, reports
 * memory, FPS text and date, and hands out logs, collapsed entries and samples.
 */
using System;
using System.Collections.Generic;

namespace NORLAFEN.Components.Logging
{
    public interface ILogStorage
    {
        int NumberOfCollapsedLogs { get; }
        int NumberOfLogs { get; }
        int NumberOfCollapsedLogsWarning { get; }
        int NumberOfLogsWarning { get; }
        int NumberOfCollapsedLogsError { get; }
        int NumberOfLogsError { get; }

        float GcTotalMemoryMB { get; }
        string FpsText { get; }
        float LogsMemUsageMB { get; }
        string LogDate { get; }

        void AddLogEntry(LogEntry entry);
        bool Clear();
        void Tick();

        event Action<LogEntry> OnLogAdded;
        event Action OnLogCleared;
        bool StoreLogs();



        IList<LogEntry> GetLogs();
        IList<LogEntry> GetCollapsedLogs();
        LogEntry GetCollapsedEntry(LogEntry selectedLog);
        Sample GetSample(int sampleId);
        int GetSampleCount();
    }
}
