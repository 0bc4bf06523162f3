/*
 * Creates a data block from a caller-supplied DbCreationInformation. The initialization step
 * copies name, number, folder and instance function block from it. CreateBlock passes their core
 * objects to the block service, and the result is wrapped as an IFDataBlock. Header name, family
 * and author also come from that information, and the language is always DB.
 */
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
    internal class ClassicIdbCreator : BlockCreatorBase
    {
        /// <summary>
        /// Supplies every block-specific value; nothing is looked up or generated here, so the name
        /// and number arrive exactly as the caller set them.
        /// </summary>
        private readonly DbCreationInformation m_DbCreationInfo;

        public ClassicIdbCreator(IFailsafeObjectFactory failsafeObjectFactory
            , IBlocksFinder blocksFinder
            , ICompileFeedbackProvider compileFeedbackProvider
            , IBlockService blockService
            , IBlockClassificationHeaderDecorator classificationHeaderDecorator
            ,IFCpu fCpu
            , DbCreationInformation dbCreationInfo)
            : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu)
        {
            m_DbCreationInfo = dbCreationInfo;
        }

        /// <summary>
        /// BlockNumber is taken as given, so GetSystemBlockNumber and its compile cancellation
        /// never run for this class.
        /// </summary>
        protected override void InitializeCreationInformationCore()
        {
            CreationInformation.BlockName = m_DbCreationInfo.BlockName;
            CreationInformation.BlockNumber = m_DbCreationInfo.BlockNumber;
            CreationInformation.Folder = m_DbCreationInfo.Folder;
            CreationInformation.FunctionBlock = m_DbCreationInfo.CodeBlock;
        }

        protected override void CreateBlock()
        {
            CreatedBlock = BlockService.CreateDatablock(CreationInformation.Folder.ExtractEncapsulatedCoreObject(),
                CreationInformation.BlockName, CreationInformation.BlockNumber, CreationInformation.FunctionBlock.ExtractEncapsulatedCoreObject(),
                CreationInformation.ProgrammingLanguage, CreationInformation.InitValues);
        }

        /// <summary>
        /// Wraps the core object of the block that CreateBlock just stored in CreatedBlock.
        /// </summary>
        protected override IFBlock GetFomObject()
        {
            return FailsafeObjectFactory.Create<IFDataBlock>(CreatedBlock.CoreObject);
        }

        /// <summary>
        /// Throws on read; only FindUniqueBlockName reads it, and this class never calls that.
        /// </summary>
        protected override BlockClass BlockType
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Throws on read; SetPlusInitialValues reads it, so Create works only when the CPU is not
        /// Plus.
        /// </summary>
        protected override FBlockExtensions.FBlockIdentity BlockIdentity
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        protected override string HeaderName
        {
            get
            {
                return m_DbCreationInfo.HeaderName;
            }
        }

        protected override string Family
        {
            get
            {
                return m_DbCreationInfo.FamilyName;
            }
        }

        protected override string Author
        {
            get
            {
                return m_DbCreationInfo.Author;
            }
        }

        protected override ProgrammingLanguage BlockLanguage
        {
            get
            {
                // Data blocks always use the DB language, overriding the Plus/BRIVOBEX rule of the base
                // class.
                return ProgrammingLanguage.DB;
            }
        }
    }
}
