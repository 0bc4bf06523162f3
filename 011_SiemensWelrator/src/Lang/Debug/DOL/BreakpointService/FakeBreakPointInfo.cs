using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// A place in a block (network, uid and location text) that is sorted among the breakpoints to find its
    /// neighbours. It is no breakpoint: it has no device addresses, is never installed and takes no trigger.
    /// </summary>
    internal sealed class FakeBreakPointInfo : IBreakPoint
    {
        private readonly BreakpointAddress m_Address;

        public FakeBreakPointInfo(ICoreObject codeBlock, int networkId, int uid, MultiLanguageString location)
        {
            m_Address = new BreakpointAddress(codeBlock, networkId, uid);
            Location = location;
        }

        public IBreakPointAddress BreakPointAddress => m_Address;

        public IDebugCodeAddress CodeAddress => null;

        public IDebugDataAddress DataAddress => null;

        public BreakPointState State => BreakPointState.None;

        public IDebugTrigger TriggerCondition => null;

        public IBreakpointResult SetTriggerCondition(IDebugTrigger trigger)
        {
            throw new NotSupportedException("A place searched among the breakpoints takes no trigger condition.");
        }

        public MultiLanguageString Location { get; set; }

        public IMessageCell Information => null;

        public bool CanBeEnabled => false;

        public bool CanBeDisabled => false;

        public bool IsInAnInstalledStated => false;

        public bool IsReallyInstalledOnDevice => false;
    }
}
