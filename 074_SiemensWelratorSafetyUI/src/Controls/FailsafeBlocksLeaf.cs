using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// Leaf of the F-blocks table (the domain grid of block table objects, whose texts are looked up against it), with the
    /// group signatures the table compares online.
    /// </summary>
    internal class FailsafeBlocksLeaf : DomainGridLeafBase
    {
        public FailsafeBlocksLeaf(ISafetyView safetyView, IFailsafeBlockTableFilter defaultFilter, ControlCommandMediator controlCommandMediator,
            IOnlineGroupSignatureStorageEvents onlineGroupSignatureStorageEvents, IGroupSignatureFactory groupSignatureFactory)
            : base(safetyView, defaultFilter, controlCommandMediator)
        {
            OnlineGroupSignatureStorageEvents = onlineGroupSignatureStorageEvents;
            GroupSignatureFactory = groupSignatureFactory;
            IsInitialized = true;
        }

        protected IOnlineGroupSignatureStorageEvents OnlineGroupSignatureStorageEvents { get; }

        protected IGroupSignatureFactory GroupSignatureFactory { get; }

        public override FailsafeLeaf FailsafeLeaf => FailsafeLeaf.FailsafeBlocks;

        /// <summary>
        /// The filter of the table's context (the default one until the container sets another).
        /// </summary>
        public override IFailsafeBlockTableFilter Filter
        {
            get { return BlockTableContext.Filter; }
            set { BlockTableContext.Filter = value; }
        }

        protected override string HeadingResourceId => "HeadingNodeFailsafeBlocks";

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
