using System;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// Leaf of the web users of the F-CPU; they are read from the controller, so the leaf stays enabled online.
    /// </summary>
    internal class FailsafeWebUsersLeaf : FailsafeLeafControlBase
    {
        public FailsafeWebUsersLeaf(ISafetyView safetyView, ControlCommandMediator controlCommandMediator)
            : base(safetyView, controlCommandMediator)
        {
            IsInitialized = true;
        }

        public override FailsafeLeaf FailsafeLeaf => FailsafeLeaf.FailsafeWebUsers;

        public override bool IsInitialized { get; set; }

        protected override string HeadingResourceId => "HeadingNodeWebUsers";

        protected override LeafActivationState CreateActivationState()
        {
            return new LeafActivationState(true, false, false, false);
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
