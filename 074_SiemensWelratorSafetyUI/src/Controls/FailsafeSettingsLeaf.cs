using System;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// Leaf of the safety program settings (e.g. the timeouts whose texts are looked up against it); they are edited
    /// offline only, like the runtime group parameters.
    /// </summary>
    internal class FailsafeSettingsLeaf : FailsafeLeafControlBase
    {
        public FailsafeSettingsLeaf(ISafetyView safetyView, ControlCommandMediator controlCommandMediator)
            : base(safetyView, controlCommandMediator)
        {
            IsInitialized = true;
        }

        public override FailsafeLeaf FailsafeLeaf => FailsafeLeaf.Settings;

        public override bool IsInitialized { get; set; }

        protected override string HeadingResourceId => "HeadingNodeSettings";

        protected override LeafActivationState CreateActivationState()
        {
            return new LeafActivationState(false, false, false, false);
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
