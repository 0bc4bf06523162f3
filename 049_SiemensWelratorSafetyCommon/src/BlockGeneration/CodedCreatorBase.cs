/*
 * Holds the shared steps for creating a hidden, know-how-protected coded block from a plain safety
 * block. Initialization places the block in the CPU's safety compiler folder and gets a unique
 * name from the coded block name service. It also gets a system block number for the fixed block
 * type. The sealed CreateBlock pauses cross-reference database synchronization if it is active and
 * lets the subclass create the block in OnCreateBlock. It then links the plain block to the new
 * one and restores synchronization on leaving. Only sources with a plain extension are accepted.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.Safety.Common.CodedBlockNameService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.Utilities;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal abstract class CodedCreatorBase : BlockCreatorBase
    {
        private readonly IXRefDataBaseSynchronization m_XRefDataBaseSynchronization;
        private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;
        /// <summary>
        /// Fixed per subclass at construction, e.g. FC or DB, and used for the block number lookup,
        /// the creation information and FindUniqueBlockName.
        /// </summary>
        private readonly BlockClass m_BlockType;
        private readonly ICodedBlockNameService m_CodedBlockNameService;

        protected CodedCreatorBase(IFailsafeObjectFactory failsafeObjectFactory
            , IBlocksFinder blocksFinder
            , ICompileFeedbackProvider compileFeedbackProvider
            , IBlockService blockService
            , IBlockClassificationHeaderDecorator classificationHeaderDecorator
            , IFCpu fCpu
            , IPlainCodedLinkLogic plainCodedLinkLogic
            , BlockClass blockType
            , IXRefDataBaseSynchronization xRefDataBaseSynchronization
            , ICodedBlockNameService codedBlockNameService)
            : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu)
        {
            m_CodedBlockNameService = codedBlockNameService ?? throw new ArgumentNullException(nameof (codedBlockNameService));
            m_XRefDataBaseSynchronization = xRefDataBaseSynchronization;
            m_PlainCodedLinkLogic = plainCodedLinkLogic ?? throw new ArgumentNullException(nameof (plainCodedLinkLogic));
            m_BlockType = blockType;
        }

        /// <summary>
        /// Used only on the classic path; Plus CPUs get no family header value.
        /// </summary>
        protected override string Family
        {
            get
            {
                return "Safety11";
            }
        }

        /// <summary>
        /// Formats to "FRTG0001", since X4 writes the value 1 as four hexadecimal digits. Only
        /// classic CPUs put it into the header.
        /// </summary>
        protected override string Author
        {
            get
            {
                return string.Format("{0}{1:X4}", "FRTG", 0x1);
            }
        }

        protected override BlockClass BlockType
        {
            get
            {
                return m_BlockType;
            }
        }

        /// <summary>
        /// Combines the fixed role and name with Origin and Group taken from the source; only the
        /// Plus path reads it, through the classification decorator.
        /// </summary>
        protected override FBlockExtensions.FBlockIdentity BlockIdentity => new FBlockExtensions.FBlockIdentity(Role, Origin, Group, BlockName);
        protected sealed override void CreateBlock()
        {
            // The using block disposes the returned handle even if OnCreateBlock or the link step
            // throws, so synchronization that was active is reactivated on every exit path.
            using (DeactivateXRefDataBaseSynchronizationIfNeccessary())
            {
                OnCreateBlock();
                // The plain-to-coded link is added only when the subclass actually produced a
                // block.
                if (CreatedBlock != null)
                {
                    m_PlainCodedLinkLogic
                        .AddPlainToCodedAlwaysCopyLink(BasedBlock, FailsafeObjectFactory.Create<IFBlock>(CreatedBlock.CoreObject));
                }
            }
        }

        /// <summary>
        /// Returns a handle that restores Activated on dispose only when the state was Activated on
        /// entry. Any other state is left untouched and gets a no-op handle.
        /// </summary>
        private IDisposable DeactivateXRefDataBaseSynchronizationIfNeccessary()
        {
            var xRefDataBaseSynchronizationState = m_XRefDataBaseSynchronization.GetSynchronizationState();
            var instance = IecplUtilitiesWrapper.GetInstance();
            if (XRefDataBaseSynchronizationState.Activated == xRefDataBaseSynchronizationState)
            {
                m_XRefDataBaseSynchronization.SetSynchronizationState(XRefDataBaseSynchronizationState.Deactivated);
                return instance.OnDisposeDo(() =>
                {
                    m_XRefDataBaseSynchronization.SetSynchronizationState(XRefDataBaseSynchronizationState.Activated);
                });
            }
            return instance.OnDisposeDoNoting();
        }

        protected override void InitializeCreationInformationCore()
        {
            var blockFolder = FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder;
            // Runs before CanCreateBlock, so for a source without a plain extension the as cast
            // passes null to the name service.
            var codedBlockName = m_CodedBlockNameService.FindUniqueCodedBlockName(BasedBlock.FBlockExtension as IFPlainBlock);
            CreationInformation.Folder = blockFolder;
            CreationInformation.BlockName = codedBlockName;
            CreationInformation.BlockType = m_BlockType;
            // Comes after BlockName is set, so a cancel-compile entry raised by a failed lookup
            // names this block.
            CreationInformation.BlockNumber = FindBlockNumber();
            CreationInformation.ProgrammingLanguage = BlockLanguage;
            // Every coded block is marked safety and know-how protected.
            CreationInformation.IsSafety = true;
            CreationInformation.IsKnowHowProtected = true;
        }

        private int FindBlockNumber()
        {
            return GetSystemBlockNumber(m_BlockType);
        }

        protected abstract void OnCreateBlock();

        protected override IFBlock GetFomObject()
        {
            IFBlock codedFb = FailsafeObjectFactory.Create<IFCodedBlock>(CreatedBlock.CoreObject).FBlock;
            codedFb.HiddenFromUser = true;
            return codedFb;
        }

        protected override bool CanCreateBlock()
        {
            // A source whose extension is not a plain block gets no coded block, and Create then
            // returns null.
            return base.CanCreateBlock() && BasedBlock.FBlockExtension is IFPlainBlock;
        }

        protected virtual BlockGroup Group
        {
            get
            {
                // Technology-object groups are kept; every other group falls back to Welrator_0.
                if (BasedBlock.FBlockExtension.Group == BlockGroup.TechObject_0)
                {
                    return BlockGroup.TechObject_0;
                }
                return BasedBlock.FBlockExtension.Group == BlockGroup.TO_Without_InstanceDB ? BlockGroup.TO_Without_InstanceDB : BlockGroup.Welrator_0;
            }
        }

        private BlockOrigin Origin
        {
            get
            {
                // A library source block always maps to Library_0. For other sources only
                // PLCOpenLibrary is kept, and every other origin also becomes Library_0.
                if (BasedBlock.FBlockExtension is IFPlainLibrarySourceBlock)
                {
                    return BlockOrigin.Library_0;
                }
                return BasedBlock.FBlockExtension.Origin == BlockOrigin.PLCOpenLibrary ? BlockOrigin.PLCOpenLibrary : BlockOrigin.Library_0;
            }
        }

        /// <summary>
        /// Role and BlockName are the same constants for every coded block.
        /// </summary>
        private static BlockMainRole Role
        {
            get
            {
                return BlockMainRole.WithCode_2;
            }
        }

        private static BlockName BlockName
        {
            get
            {
                return BlockName.WithControlDb_0;
            }
        }
    }
}
