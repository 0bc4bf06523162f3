/*
 * Temporary variant of the valid breakpoint state. It reports Temporary, uses the
 * BreakBeforeDelete trigger mode, and takes its breakpoint type from the constructor. When
 * automatic removal is enabled, a Reached result whose break job carries the Removed flag is held
 * back while the job is removed. The base class receives Reached only after the matching
 * Deinstalled result arrives.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using JobStates = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobState;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal class TemporaryBreakpointState : ValidBreakpointState
    {
        #region IBreakpointState members

        private readonly BreakpointType m_BreakpointType;

        private readonly bool m_AutomaticRemoveAfterRead;

        /// <summary>
        /// True between the Remove call and the matching Deinstalled result. It lets the first
        /// branch run only once per hit and turns that Deinstalled result into Reached.
        /// </summary>
        protected bool m_RemoveAfterRead;

        /// <summary>
        /// The public constructor always passes false for the continuous active state in halt.
        /// </summary>
        public TemporaryBreakpointState(IDebugBreakJob breakJob, bool triggerAfterAddress, bool isVisible, BreakpointType breakpointType, bool automaticRemoveAfterRead)
            : this(breakJob, triggerAfterAddress, isVisible, breakpointType, automaticRemoveAfterRead, false)
        {
        }

        protected TemporaryBreakpointState(IDebugBreakJob breakJob, bool triggerAfterAddress, bool isVisible, BreakpointType breakpointType, bool automaticRemoveAfterRead, bool continuousActiveStateInHalt)
            : base(breakJob, triggerAfterAddress, isVisible, continuousActiveStateInHalt)
        {
            m_BreakpointType = breakpointType;
            m_AutomaticRemoveAfterRead = automaticRemoveAfterRead;
        }


        protected override bool Temporary
        {
            get { return true; }
        }

        protected override PLDebug.TriggerMode TriggerMode
        {
            get
            {
                return PLDebug.TriggerMode.BreakBeforeDelete;
            }
        }

        protected override BreakpointType BreakpointType
        {
            get { return m_BreakpointType; }
        }

        protected override void DeinstallBreakJobDuringSwitchOff(SwitchReadyCallback switchReadyCallback)
        {
            // Switching off does not deinstall the break job; the callback receives null instead
            // of a next state.
            if (switchReadyCallback != null)
            {
                switchReadyCallback(null);
            }
        }

        #endregion

        #region IBreakpointState methods

        protected override void HandleJobResult(object sender, JobResultArgs args)
        {
            if (!m_RemoveAfterRead
                && m_AutomaticRemoveAfterRead
                && args.Result == JobResult.Reached
                && (BreakJob.JobState & JobStates.Removed) == JobStates.Removed) //content maybe not read
            {
                m_RemoveAfterRead = true;
                BreakJob.Remove();
            }
            else if (args.Result == JobResult.Deinstalled
                   && m_RemoveAfterRead)
            {
                m_RemoveAfterRead = false;
                // The Deinstalled result itself is not passed on; the base sees Reached instead.
                // Every other result goes to the base unchanged, including Reached when automatic
                // removal is off or the Removed flag is missing.
                base.HandleJobResult(sender, new JobResultArgs() { Result = JobResult.Reached });
            }
            else
            {
                base.HandleJobResult(sender, args);
            }
        }

        #endregion
    }
}
