/*
 * Supplies the leaves for the classic variant. After the base adds its two common leaves,
 * CreateLeafsInternal appends blocks, protection and settings leaves in that order, giving five
 * tree nodes. The signature storage events and the group signature factory are given at
 * construction and are passed only to the blocks leaf.
 */
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.Controls
{
    internal class LeafCreatorClassic : LeafCreatorBase
    {
        private readonly IOnlineGroupSignatureStorageEvents m_OnlineGroupSignatureStorageEvents;
        private readonly IGroupSignatureFactory m_GroupSignatureFactory;

        public LeafCreatorClassic(ISafetyView safetyView, 
                        IOnlineGroupSignatureStorageEvents onlineGroupSignatureStorageEvents, 
                        IGroupSignatureFactory groupSignatureFactory) : base(safetyView)
        {
            m_OnlineGroupSignatureStorageEvents = onlineGroupSignatureStorageEvents;
            m_GroupSignatureFactory = groupSignatureFactory;
        }

        protected override void CreateLeafsInternal(ISignatureGridLogic signatureGridLogic, IRuntimegroupLogic runtimegroupLogic, IFailsafeBlockTableFilter failsafeBlockTableFilter, ControlCommandMediator controlCommandMediator)
        {
            // Only this leaf receives the block table filter and the signature objects;
            // signatureGridLogic and runtimegroupLogic go unused in this override.
            m_AllLeafs.Add(new FailsafeBlocksLeaf(SafetyView, failsafeBlockTableFilter, controlCommandMediator, m_OnlineGroupSignatureStorageEvents, m_GroupSignatureFactory));
            m_AllLeafs.Add(new FailsafeProtectionLeaf(SafetyView, controlCommandMediator));
            m_AllLeafs.Add(new FailsafeSettingsLeaf(SafetyView, controlCommandMediator));
        }
    }
}
