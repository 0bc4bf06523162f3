/*
 * Removes the files of F change logs that a global convert produced. Run first collects the
 * matching logs from the log list provider, filtered by category, a non-empty name and filename,
 * and a name prefix. It then deletes each file from a Logs folder, whose path is derived from the
 * project path. IO and access errors on a single file are ignored, so the remaining files are
 * still tried.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.ReleaseManagement.GlobalConvertTasks
{
    /// <summary>
    /// This task deletes all F-Change logs which were generated during global convert
    /// These logs are not interesting for the user
    /// </summary>
    internal class DeleteChangeLogsTask
    {
        private readonly ICoreContext m_CoreContext;
        private readonly ILogListProvider m_LogListProvider;
        /// <summary>
        /// Marker searched for in the project path; everything before it is taken as the station
        /// folder.
        /// </summary>
        private const string RelativePeDataPath = "\\System\\PEData";
        private const string LogDirName = "Logs";

        public DeleteChangeLogsTask(ILogListProvider logListProvider, ICoreContext coreContext)
        {
            m_LogListProvider = logListProvider;
            m_CoreContext = coreContext;
        }

        public void Run()
        {
            var logs = GetAllFChangeLogs();
            foreach (var log in logs)
            {
                try
                {
                    // The directory is recomputed for every log, and only the log's file name is
                    // appended to it.
                    var logPath = Path.Combine(GetLogDirPath(), log.Filename);
                    File.Delete(logPath);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private List<IReadableLog> GetAllFChangeLogs()
        {
            var tmp = new List<IReadableLog>();
            foreach (var log in m_LogListProvider.Items)
            {
                // A log is kept for deletion only with a name and filename, category FChangeLog,
                // and a name not starting with "F-Convert-Log ". Logs with that prefix therefore
                // stay on disk.
                if (!log.Name.IsNullOrEmpty() &&
                       !log.Filename.IsNullOrEmpty() &&
                       log.Category == LogCategory.FChangeLog &&
                       !log.Name.StartsWith("F-Convert-Log "))
                {
                    tmp.Add(log);
                }
            }

            return tmp;
        }

        private string GetLogDirPath()
        {
            var projRootPath = m_CoreContext.Persistence.ProjectPath;
            // For example, "D:\Proj\St1\System\PEData\x" gives index 11, the substring
            // "D:\Proj\St1" and the result "D:\Proj\St1\Logs". Without the marker, IndexOf returns
            // -1 and Substring throws ArgumentOutOfRangeException, which the catch blocks in Run
            // do not cover.
            var peDataPathStart = projRootPath.IndexOf(RelativePeDataPath, StringComparison.InvariantCulture);
            var stationDirPath = projRootPath.Substring(0, peDataPathStart);
            return Path.Combine(stationDirPath, LogDirName);
        }
    }
}
