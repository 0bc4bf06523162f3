/*
 * Provides the common steps for creating one safety block from a source block. Create stores the
 * source and fills the shared CreationInformation. It then asks CanCreateBlock, lets the subclass
 * build the block and wrap it as an IFBlock, and returns null when creation is refused. Header
 * values depend on the CPU kind: each run starts a fresh InitValues collection holding
 * TypePostfix. Classic CPUs then get author, name and family. Plus CPUs get a shortened name,
 * AutoNumber and classification values from the decorator. A failed system block number lookup
 * cancels the compile if one is active.
 */
using System;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    /// <summary>
    /// Keeps per-call state in BasedBlock, CreatedBlock and CreationInformation, so each Create
    /// call overwrites what the previous one left and calls on one instance must not overlap.
    /// </summary>
    internal abstract class BlockCreatorBase : IBlockCreator
    {
        private readonly IBlockClassificationHeaderDecorator m_BlockClassificationHeaderDecorator;

        /// <summary>
        /// Every dependency is required, and a null argument throws ArgumentNullException naming
        /// it. CreationInformation is created once here and reused by all later Create calls.
        /// </summary>
        protected BlockCreatorBase(IFailsafeObjectFactory failsafeObjectFactory
            , IBlocksFinder blocksFinder
            , ICompileFeedbackProvider compileFeedbackProvider
            , IBlockService blockService
            , IBlockClassificationHeaderDecorator classificationHeaderDecorator
            , IFCpu fCpu)
        {
            m_BlockClassificationHeaderDecorator = classificationHeaderDecorator ?? throw new ArgumentNullException(nameof (classificationHeaderDecorator));
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof (failsafeObjectFactory));
            BlocksFinder = blocksFinder ?? throw new ArgumentNullException(nameof (blocksFinder));
            CompileFeedbackProvider = compileFeedbackProvider ?? throw new ArgumentNullException(nameof (compileFeedbackProvider));
            BlockService = blockService ?? throw new ArgumentNullException(nameof (blockService));
            FCpu = fCpu ?? throw new ArgumentNullException(nameof (fCpu));
            CreationInformation = new BlockCreationInformation();
        }

        public IFBlock Create(IFBlock basedBlock)
        {
            BasedBlock = basedBlock;
            // Initialization runs before CanCreateBlock, so lookups a subclass does there, such as
            // names, block numbers or compile cancellation, happen even when the method then
            // returns null.
            InitializeCreationInformation();
            IFBlock fomObject = null;
            if (CanCreateBlock())
            {
                CreateBlock();
                fomObject = GetFomObject();
            }
            return fomObject;
        }

        /// <summary>
        /// Only InitValues is replaced on each Create; other fields keep the previous call's values
        /// unless the subclass's core initialization overwrites them.
        /// </summary>
        protected BlockCreationInformation CreationInformation { get; }

        protected IFBlock BasedBlock { get; private set; }

        protected IBlock CreatedBlock { get; set; }

        protected virtual ProgrammingLanguage BlockLanguage
        {
            get
            {
                // On a CPU whose type information reports IsPlus, generated code blocks are always
                // BRIVOBEX regardless of the source block's language.
                return FCpu.TypeInformation.IsPlus ? ProgrammingLanguage.BRIVOBEX : BasedBlock.Language;
            }
        }

        protected IBlockService BlockService { get; }

        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }

        private ICompileFeedbackProvider CompileFeedbackProvider { get; }

        protected abstract void InitializeCreationInformationCore();

        protected abstract void CreateBlock();

        protected abstract IFBlock GetFomObject();

        private IBlocksFinder BlocksFinder { get; }

        /// <summary>
        /// Reads BlockType, so a subclass whose BlockType throws cannot use this helper.
        /// </summary>
        protected string FindUniqueBlockName(BlockNameTemplate nameTemplate)
        {
            return BlocksFinder.FindUniqueBlockName(nameTemplate, FCpu, BlockType, TRefBehaviour.Keep);
        }

        protected abstract BlockClass BlockType { get; }

        protected abstract FBlockExtensions.FBlockIdentity BlockIdentity { get; }

        protected abstract string HeaderName { get; }

        /// <summary>
        /// Keeps the first four characters when the name has at least four, e.g. "FCOB12" becomes
        /// "FCOB". A null, empty or shorter name is returned unchanged. Only the Plus path uses it.
        /// </summary>
        protected virtual string ShortHeaderName
        {
            get
            {
                var headerName = HeaderName;
                if (!string.IsNullOrEmpty(headerName) && headerName.Length >= 4)
                {
                    headerName = headerName.Substring(0, 4);
                }
                return headerName;
            }
        }

        protected abstract string Family { get; }

        protected abstract string Author { get; }

        private string TypePostfix
        {
            get
            {
                return "Safety";
            }
        }

        protected virtual bool CanCreateBlock()
        {
            return true;
        }

        /// <summary>
        /// When the finder reports no system number, the compile is cancelled if one is active. In
        /// either case the method returns the value the finder put in the out parameter.
        /// </summary>
        protected int GetSystemBlockNumber(BlockClass blockType)
        {
            int systemBlockNumber;
            if (!FailsafeProgram.GetBlockNumbersFinder(BlockService).TryFindSystemBlock(blockType, out systemBlockNumber))
            {
                CheckForCancelCompile(FailsafeProgram.FCpu);
            }
            return systemBlockNumber;
        }

        protected virtual IFProgram FailsafeProgram
        {
            get
            {
                return FCpu.FailsafeProgram;
            }
        }

        protected IFCpu FCpu { get; }

        /// <summary>
        /// Does nothing outside an active compile. The error entry cites
        /// CreationInformation.BlockName, so callers should set BlockName before asking for a block
        /// number.
        /// </summary>
        private void CheckForCancelCompile(IFCpu fCpu)
        {
            if (!CompileFeedbackProvider.IsCompileActive)
            {
                return;
            }
            var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateCpuSection(FeedbackType.Source, fCpu),
                Siemens.Automation.CommonServices.MessageClass.Error, FeedbackMessage.NoNumberForBlockAvailable, fCpu,
                FeedbackEditorDefinitionFactory.CreateSAEDefinition(fCpu, FailsafeLeaf.FProgram), CreationInformation.BlockName);
            CompileFeedbackProvider.CompileFeedback.CancelCompile(feedbackEntry);
        }

        /// <summary>
        /// SetInitialValues must run first because it creates the InitValues collection.
        /// ProgrammingLanguage is set before the core step, so subclasses can read or overwrite it
        /// there.
        /// </summary>
        private void InitializeCreationInformation()
        {
            SetInitialValues();
            CreationInformation.ProgrammingLanguage = BlockLanguage;
            InitializeCreationInformationCore();
        }

        private void SetInitialValues()
        {
            SetGeneralInitialValues();
            // The branches exclude each other: a Plus CPU gets no author or family header values,
            // and a classic CPU gets no AutoNumber or decorator values.
            if (NeedToSetPlusInitialValues())
            {
                SetPlusInitialValues();
            }
            else
            {
                SetClassicInitialValues();
            }
        }

        private void SetGeneralInitialValues()
        {
            var blockCreationInformation = CreationInformation;
            // A new collection on each call, so keys added by an earlier Create neither carry over
            // nor collide with the Add calls that follow.
            var nameObjectCollection = new global::Siemens.Automation.Basics.NameObjectCollection();
            nameObjectCollection.Add("TypePostfix", TypePostfix);
            blockCreationInformation.InitValues = nameObjectCollection;
        }

        private void SetClassicInitialValues()
        {
            CreationInformation.InitValues.Add("HeaderAuthor", Author);
            CreationInformation.InitValues.Add("HeaderName", HeaderName);
            CreationInformation.InitValues.Add("HeaderFamily", Family);
        }

        private void SetPlusInitialValues()
        {
            var shortHeaderName = ShortHeaderName;
            CreationInformation.InitValues.Add("HeaderName", shortHeaderName);
            CreationInformation.InitValues.Add("AutoNumber", true);
            // Reads BlockIdentity, so a subclass whose BlockIdentity throws cannot complete Create
            // on a Plus CPU.
            m_BlockClassificationHeaderDecorator.DecorateInitialValues(CreationInformation.InitValues, BlockIdentity);
        }

        private bool NeedToSetPlusInitialValues()
        {
            // A null FCpu counts as Plus.
            return FCpu == null || FCpu.TypeInformation.IsPlus;
        }
    }
}
