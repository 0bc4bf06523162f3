using System;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// Leaf of the F-communications; under UMAC read only it stays enabled (its browsing support wraps the rows read only).
    /// </summary>
    internal class FailsafeCommunicationsLeaf : FailsafeLeafControlBase
    {
        public FailsafeCommunicationsLeaf(ISafetyView safetyView, ControlCommandMediator controlCommandMediator)
            : base(safetyView, controlCommandMediator)
        {
            IsInitialized = true;
        }

        public override FailsafeLeaf FailsafeLeaf => FailsafeLeaf.FCommunications;

        public override bool IsInitialized { get; set; }

        protected override string HeadingResourceId => "HeadingNodeFCommunications";

        protected override LeafActivationState CreateActivationState()
        {
            return new LeafActivationState(false, true, false, false);
        }

        /// <summary>
        /// This leaf names no help topic of its own; null leaves the container's general help.
        /// </summary>
        public override HelpTopicReference HandleGeneralHelpRequest()
        {
            return null;
        }
    }
}
