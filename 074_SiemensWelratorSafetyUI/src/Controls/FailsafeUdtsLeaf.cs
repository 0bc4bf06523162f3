using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// Leaf of the F-UDTs table (a domain grid like the blocks table).
    /// </summary>
    internal class FailsafeUdtsLeaf : DomainGridLeafBase
    {
        public FailsafeUdtsLeaf(ISafetyView safetyView, IFailsafeBlockTableFilter defaultFilter, ControlCommandMediator controlCommandMediator)
            : base(safetyView, defaultFilter, controlCommandMediator)
        {
            IsInitialized = true;
        }

        public override FailsafeLeaf FailsafeLeaf => FailsafeLeaf.FailsafeUdts;

        /// <summary>
        /// The filter of the table's context (the default one until the container sets another).
        /// </summary>
        public override IFailsafeBlockTableFilter Filter
        {
            get { return BlockTableContext.Filter; }
            set { BlockTableContext.Filter = value; }
        }

        protected override string HeadingResourceId => "HeadingNodeFailsafeUdts";

        /// <summary>
        /// The table is shown in every state; the base routes its commands to the disabled target while read only.
        /// </summary>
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
