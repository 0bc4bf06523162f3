// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging interface IReadableLog: a
// persistent log file the log list provider offers, by its file name.
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public interface IReadableLog
    {
        string Filename { get; }

        /// <summary>The log's name as the log list shows it.</summary>
        string Name { get; }

        System.DateTime CreationTime { get; }

        /// <summary>False while the log's file can't be read.</summary>
        bool IsAvailable { get; }

        /// <summary>True when the log takes no more entries.</summary>
        bool IsFull { get; }

        /// <summary>The kind of the log, as it was set when the log was created.</summary>
        LogCategory Category { get; }
    }
}
