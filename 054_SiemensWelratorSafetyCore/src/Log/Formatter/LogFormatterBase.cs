/*
 * Base class for formatters that append messages to a CPU's F-change history log. ApplyFormat is
 * the entry point: when IsLoggingActivated is false it only sets a fixed message. Otherwise it
 * opens the current log by name if that log is usable, or creates a new log whose name carries a
 * local timestamp. Both paths hand the open writeable log to the virtual WriteMessageToLog, which
 * derived classes override; the base version writes nothing. Helpers build log entry data stamped
 * with the configured user name, and texts from a fixed resource table.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.CommonServices.FeedbackService;
using System;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Safety.Interface;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;

namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
    internal class LogFormatterBase : ILogFormatter<ILogMessage>
    {
        /// <summary>
        /// Only written when a new log is created; it keeps the timestamped name of the last log
        /// this instance created.
        /// </summary>
        private string m_LogNameWithPrefix = string.Empty;

        protected IUnspecificCpu Cpu { get; }

        /// <summary>
        /// A new wrapper is requested from the factory on every access instead of being cached.
        /// </summary>
        protected IFCpu FCpu
        {
            get
            {
                return FailsafeObjectFactory.Create<IFCpu>(Cpu.ExtractEncapsulatedCoreObject());
            }
        }

        /// <summary>
        /// Read from the global settings on every access, so each entry built by the
        /// Get*LogEntryData helpers carries the user name current at that moment.
        /// </summary>
        protected string UsernameForFChangeHistory
        {
            get
            {
                return SafetyGlobalSettings.UsernameForFChangeHistory;
            }
        }

        protected IFailsafeLogService FLogService { get; }
        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }
        protected IFailsafeReleaseManagementService ReleaseManagementService { get; }
        private ISafetyGlobalSettings SafetyGlobalSettings { get; }
        private ILogCreator LogCreator { get; }

        protected LogFormatterBase(
            IUnspecificCpu cpu,
            IFailsafeObjectFactory failsafeObjectFactory,
            ILogCreator logCreator,
            ILogListProvider logListProvider,
            IFailsafeLogService failsafeLogService,
            IFailsafeReleaseManagementService releaseManagementService,
            ISafetyGlobalSettings globalSettings)
        {
            // Every constructor argument is checked, and ArgumentNullException names the missing
            // parameter.
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }
            if (releaseManagementService == null)
            {
                throw new ArgumentNullException("releaseManagementService");
            }
            if (logCreator == null)
            {
                throw new ArgumentNullException("logCreator");
            }
            if (logListProvider == null)
            {
                throw new ArgumentNullException("logListProvider");
            }
            if (failsafeLogService == null)
            {
                throw new ArgumentNullException("failsafeLogService");
            }
            if (globalSettings == null)
            {
                throw new ArgumentNullException("globalSettings");
            }

            FailsafeObjectFactory = failsafeObjectFactory;
            ReleaseManagementService = releaseManagementService;
            SafetyGlobalSettings = globalSettings;
            LogCreator = logCreator;
            FLogService = failsafeLogService;
            Cpu = cpu;
        }

        public virtual string ApplyFormat(ILogMessage logMessage)
        {
            if (logMessage == null)
            {
                throw new ArgumentNullException("logMessage");
            }

            if (!IsLoggingActivated())
            {
                // Puts a fixed text into the message and returns it without touching any log.
                return logMessage.Message = "f-changelog is disabled, nothing to log";
            }

            // The lookup uses the name without a timestamp; for example, CPU "PLC_1" is looked up
            // as "F-change history PLC_1".
            var readableLog = FLogService.GetCurrentLog(GetChangelogName(GetFCpuName()));
            // A missing, full or unavailable log all lead to a new log being created.
            if (readableLog != null && CanLog(readableLog))
            {
                OpenLogAppendMessage(readableLog);
            }
            else
            {
                // The new name is the lookup name followed by a space and the current local time.
                m_LogNameWithPrefix = GetChangelogNameWithPrefix(GetFCpuName());
                CreateLogWriteMessage(m_LogNameWithPrefix);
            }

            // The message text is returned without change from either log path.
            return logMessage.Message;
        }

        protected string GetFCpuName()
        {
            return Cpu.Name;
        }

        /// <summary>
        /// Does nothing by default; derived formatters override it to write their entries to the
        /// open log.
        /// </summary>
        protected virtual void WriteMessageToLog(IWriteableLog writeableLog)
        {
        }

        protected virtual bool IsLoggingActivated()
        {
            // Default gate: the CPU must be an F-CPU with the change log active, and IsFCpu is
            // checked first so FCpu is only read when it applies.
            return IsFCpu() && FCpu.FProgramSettings.IsFChangeLogActive;
        }

        /// <summary>
        /// This variant also links the new entry as a child of the given entry.
        /// </summary>
        protected LogEntryData GetInformationLogEntryData(MultilingualText text, ILogEntry logEntry)
        {
            return new LogEntryData(NotificationType.LogInformation, text, UsernameForFChangeHistory)
            {
                ParentEntry = logEntry
            };

        }

        protected LogEntryData GetInformationLogEntryData(MultilingualText text)
        {
            return new LogEntryData(NotificationType.LogInformation, text, UsernameForFChangeHistory);
        }

        protected LogEntryData GetErrorLogEntryData(MultilingualText text)
        {
            return new LogEntryData(NotificationType.Error, text, UsernameForFChangeHistory);
        }

        protected LogEntryData GetWarningLogEntryData(MultilingualText text)
        {
            return new LogEntryData(NotificationType.Warning, text, UsernameForFChangeHistory);
        }

        protected MultilingualText GetResourceBasedText(string text, MultilingualText addInfo1 = null, MultilingualText addInfo2 = null)
        {
            // The overload depends on which inserts are supplied; addInfo2 is ignored whenever
            // addInfo1 is null.
            if(addInfo1 == null)
            {
                return MultilingualTextFactory.CreateResourceBased(text, Dlcs.SafetyCoreDllName, "Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback");
            }
            if(addInfo2 == null)
            {
                return MultilingualTextFactory.CreateResourceBased(text, Dlcs.SafetyCoreDllName, "Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback", addInfo1);
            }

            return MultilingualTextFactory.CreateResourceBased(text, Dlcs.SafetyCoreDllName, "Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback", addInfo1, addInfo2);
        }

        protected MultilingualText GetStringBasedText(string text)
        {
            // Unlike GetResourceBasedText, the text is used as given and is not a resource key.
            return MultilingualTextFactory.CreateStringBased(text, (MultilingualText)"Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback");
        }

        protected bool IsFCpu()
        {
            // Only the success flag of TryCreate matters; the created object is discarded.
            return FailsafeObjectFactory.TryCreate<IFCpu>(Cpu.ExtractEncapsulatedCoreObject(), out _);
        }

        private bool CanLog(IReadableLog readableLog)
        {
            // A log can be appended to only while it is both not full and available.
            return !readableLog.IsFull && readableLog.IsAvailable;
        }

        private void OpenLogAppendMessage(IReadableLog readableLog)
        {
            // The log is disposed as soon as the subclass has written its message.
            using (var log = LogCreator.OpenLog(readableLog, false))
            {
                WriteMessageToLog(log);
            }
        }

        private void CreateLogWriteMessage(string logName)
        {
            using (var log = LogCreator.CreateLog(logName, false))
            {

                // Category and icon are set only on newly created logs, and before any entry is
                // written.
                log.Category = LogCategory.SystemLog;
                log.Icon = GetImageResourceLocation();

                WriteMessageToLog(log);
            }
        }

        private ImageResourceLocation GetImageResourceLocation()
        {
            return new ImageResourceLocation(Dlcs.SafetyTiaDllName, "Siemens.Simatic.Safety.Tia.FailsafeUserFeedback", "ICO_PE_FLog");
        }

        protected virtual string GetChangelogNameWithPrefix(string logName)
        {
            return "F-change history " + logName +" " + CreatePrefix();
        }

        protected virtual string GetChangelogName(string plcName)
        {
            return "F-change history " + plcName;
        }

        protected string CreatePrefix()
        {
            // UTC is converted to local time, so the name shows the machine's local 24-hour clock
            // time in yyyy-MM-dd HH:mm:ss form.
            DateTime dateTime = DateTime.UtcNow;
            dateTime = dateTime.ToLocalTime();
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
