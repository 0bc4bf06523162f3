using System;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// Leaf of the general safety data (signatures, online comparison); its texts are the resources the signature and
    /// status adapters look up against it. It is shown in every state, online and read only included.
    /// </summary>
    internal class FailsafeGeneralLeaf : FailsafeLeafControlBase
    {
        /// <summary>
        /// Gives the online events of a CPU; may be null (offline editor).
        /// </summary>
        protected Func<ICoreObject, IOnlineEventProvider> OnlineEventProvider { get; }

        public FailsafeGeneralLeaf(ISafetyView safetyView, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider, ControlCommandMediator controlCommandMediator)
            : base(safetyView, controlCommandMediator)
        {
            OnlineEventProvider = onlineEventProvider;
            IsInitialized = true;
        }

        public override FailsafeLeaf FailsafeLeaf => FailsafeLeaf.General;

        public override bool IsInitialized { get; set; }

        protected override string HeadingResourceId => "HeadingNodeGeneral";

        protected override LeafActivationState CreateActivationState()
        {
            return new LeafActivationState(true, true, true, true);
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
