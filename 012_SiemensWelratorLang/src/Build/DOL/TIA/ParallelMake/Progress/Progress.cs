/*
 * Reports compile progress phase by phase as a text line on the process-state service's
 * ActionInfo. NextPhase completes any running phase and starts counting a new one. UpdateProgress
 * advances one step per call. Dispose drives the running phase to 100% and ends it, and Dispose
 * also runs automatically at the start of the next NextPhase.
 */
using System;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress
{
    class Progress : IProgress, IProgressPhase, IDisposable
    {
        private readonly IDomainServiceProcessState m_ProcessStateService;
        private string m_PhaseName;
        private int m_OverallWork;
        private int m_CompletedWork;
        private string m_CurrentStepName;

        private bool m_Initialized;


        /// <summary>
        /// Reads the service's live state on each access, so a cancel shows up as soon as it is
        /// requested.
        /// </summary>
        public bool UserCanceledCompile => m_ProcessStateService.ActualProcessState == ProcessState.CancelInProgress;

        public Progress(IDomainServiceProcessState processStateService)
        {
            m_ProcessStateService = processStateService ?? throw new ArgumentNullException(nameof(processStateService));
        }

        public IProgressPhase NextPhase(string phaseName, int overallWork)
        {
            // Completes the previous phase first, so its text reaches 100% before the new phase's
            // text replaces it.
            Dispose();

            m_PhaseName = phaseName ?? throw new ArgumentNullException(nameof(phaseName));
            // One extra unit keeps the last step below 100%: overallWork 3 gives 4 units, the
            // steps show 25, 50 and 75%, and only Dispose shows 100%.
            m_OverallWork = overallWork + 1;
            m_CompletedWork = 0;
            m_CurrentStepName = string.Empty;
            m_Initialized = true;

            return this;
        }

        public void Dispose()
        {
            if (!m_Initialized)
            {
                return;
            }

            if (!IsProgressComplete)
            {
                // Ensures that progress is complete
                m_CompletedWork = m_OverallWork; // Ensures that progress is complete
                UpdateDialogText();
            }

            m_Initialized = false;
        }

        private bool IsProgressComplete => m_CompletedWork == m_OverallWork;

        public void UpdateProgress(string stepName)
        {
            // Calls before NextPhase, after Dispose, or past the counted steps are ignored.
            if (!m_Initialized || IsProgressComplete)
            {
                return;
            }

            m_CurrentStepName = stepName;
            m_CompletedWork++;
            UpdateDialogText();
        }

        private void UpdateDialogText()
        {
            // Integer division truncates the percentage, e.g. 1 of 3 units shows 33%.
            m_ProcessStateService.ActionInfo =
                $"{m_PhaseName}: {m_CompletedWork * 100 / m_OverallWork}% {m_CurrentStepName}";
        }
    }
}
