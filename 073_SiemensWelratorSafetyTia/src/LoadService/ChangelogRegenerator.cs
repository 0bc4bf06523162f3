/*
 * Restores the failsafe change log after a load. When the online F-program info reports the change
 * log as active, it sends an activate command to the CPU and then writes an upload entry into that
 * CPU's failsafe log. Both steps read the same online flag, so activation comes before the entry
 * is logged, and nothing happens when the flag is false.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Responsible for adding and entry into the failsafe changelog during the load process
    /// </summary>
    internal class ChangelogRegenerator : IDataRegenerator
    {
        private readonly IOnlineRegenerationData m_OnlineRegenerationData;
        private readonly IFailsafeLogService m_LogService;
        private readonly ICommandProcessor m_CommandProcessor;

        private bool IsOnlineFChangeLogActive=> m_OnlineRegenerationData.OnlineFProgramInfo.IsFChangeLogActive;

        #region Constructor

        public ChangelogRegenerator(IOnlineRegenerationData onlineRegenerationData, IFailsafeLogService logService, ICommandProcessor commandProcessor)
        {
            m_OnlineRegenerationData = onlineRegenerationData;
            m_LogService = logService;
            m_CommandProcessor = commandProcessor;
        }

        #endregion
        
        /// <summary>
        /// Returns true on every path, so it never reports a failed change-log step through its
        /// result.
        /// </summary>
        public bool Regenerate()
        {
            ActivateChangelog();
            if (IsOnlineFChangeLogActive)
            {
                AddChangelogEntry();
            }

            return true;
        }

        private void AddChangelogEntry()
        {
            // The entry goes to the log obtained for the F-CPU of the online regeneration data,
            // under the Upload category.
            m_LogService.Get(m_OnlineRegenerationData.FCpu).Log("Uploaded plc", Category.Upload);
        }

        /// <summary>
        /// Activate changelog in CPU if fchanglog was active on the CPU prior to the load process.
        /// </summary>
        private void ActivateChangelog()
        {
            if (IsOnlineFChangeLogActive)
            {
                // The command targets the F-CPU's encapsulated core object and passes true as the
                // value to switch the change log on.
                ICommand command = m_CommandProcessor.CreateCommand("S7FP.ActivateFChangelog");
                command.Arguments.Add("ControllerTarget", m_OnlineRegenerationData.FCpu.ExtractEncapsulatedCoreObject());
                command.Arguments.Add("Value", true);
                m_CommandProcessor.Execute(command);
            }
        }
    }
}
