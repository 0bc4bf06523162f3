/*
 * Supplies the leaves for the Plus variant. After the base's two common leaves, it appends the
 * blocks, UDTs and protection leaves, an optional web users leaf, and then the settings and
 * communications leaves. The web users leaf is added only when IsUmacAtPlcSupported returns false
 * for the view's F-CPU, so the tree has either seven or eight nodes.
 */
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.UI.Controls
{
    internal class LeafCreatorPlus : LeafCreatorBase
    {
        private readonly IOnlineGroupSignatureStorageEvents m_OnlineGroupSignatureStorageEvents;
        private readonly IGroupSignatureFactory m_GroupSignatureFactory;

        public LeafCreatorPlus(ISafetyView safetyView, 
            IOnlineGroupSignatureStorageEvents onlineGroupSignatureStorageEvents, 
            IGroupSignatureFactory groupSignatureFactory) : base(safetyView)
        {
            m_OnlineGroupSignatureStorageEvents = onlineGroupSignatureStorageEvents;
            m_GroupSignatureFactory = groupSignatureFactory;
        }

        protected override void CreateLeafsInternal (ISignatureGridLogic signatureGridLogic, IRuntimegroupLogic runtimegroupLogic, IFailsafeBlockTableFilter failsafeBlockTableFilter, ControlCommandMediator controlCommandMediator)
        {
            m_AllLeafs.Add(new FailsafeBlocksLeaf(SafetyView, failsafeBlockTableFilter, controlCommandMediator, m_OnlineGroupSignatureStorageEvents, m_GroupSignatureFactory));
            // The same block table filter is given to both the blocks leaf and the UDTs leaf.
            m_AllLeafs.Add(new FailsafeUdtsLeaf(SafetyView, failsafeBlockTableFilter, controlCommandMediator));
            m_AllLeafs.Add(new FailsafeProtectionLeaf(SafetyView, controlCommandMediator));
            // SafetyUmacUI is cast directly, so it must implement ISafetyUmacPLC or an
            // InvalidCastException is thrown; null is given as the fallback F-CPU value.
            if (!((ISafetyUmacPLC)SafetyView.SafetyUmacUI).IsUmacAtPlcSupported(SafetyView.FCpu.ValueOrDefault<IFCpu>(null)))
            {
                m_AllLeafs.Add(new FailsafeWebUsersLeaf(SafetyView, controlCommandMediator));
            }
            m_AllLeafs.Add(new FailsafeSettingsLeaf(SafetyView, controlCommandMediator));
            m_AllLeafs.Add(new FailsafeCommunicationsLeaf(SafetyView, controlCommandMediator));
        }
    }
}
