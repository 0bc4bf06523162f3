/*
 * Creates the coded instance DB for a plain safety instance DB. The new DB is bound to the coded
 * FB that belongs to the source's function block. It reuses CodedCreatorBase's naming, numbering,
 * linking and synchronization handling with block type DB. It extends initialization to resolve
 * that coded FB, which OnCreateBlock then passes to the block service.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.Safety.Common.CodedBlockNameService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal class CodedInstanceDbCreator : CodedCreatorBase
    {
        public CodedInstanceDbCreator(IFailsafeObjectFactory failsafeObjectFactory
            , IBlocksFinder blocksFinder
            , ICompileFeedbackProvider compileFeedbackProvider
            , IBlockService blockService
            , IBlockClassificationHeaderDecorator classificationHeaderDecorator
            , IFCpu fCpu
            , IPlainCodedLinkLogic plainCodedLinkLogic
            , IXRefDataBaseSynchronization xRefDataBaseSynchronization
            , ICodedBlockNameService codedBlockNameService)
            : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu, plainCodedLinkLogic,BlockClass.DB,xRefDataBaseSynchronization, codedBlockNameService)
        {
        }

        /// <summary>
        /// At exactly four characters this stays "FCDI" on Plus CPUs too, since the short form
        /// keeps the first four.
        /// </summary>
        protected override string HeaderName
        {
            get
            {
                return "FCDI";
            }
        }

        /// <summary>
        /// DB here also overrides the Plus rule that would otherwise give BRIVOBEX.
        /// </summary>
        protected override ProgrammingLanguage BlockLanguage
        {
            get
            {
                return ProgrammingLanguage.DB;
            }
        }

        /// <summary>
        /// Always Welrator_0, ignoring the technology-object groups of the source.
        /// </summary>
        protected override BlockGroup Group
        {
            get
            {
                return BlockGroup.Welrator_0;
            }
        }

        protected override void InitializeCreationInformationCore()
        {
            // Adds the coded FB on top of the base settings. Because this runs before
            // CanCreateBlock, its exceptions can surface even for sources that Create would
            // otherwise reject.
            base.InitializeCreationInformationCore();
            CreationInformation.FunctionBlock = GetCodedFunctionBlock();
        }

        protected override void OnCreateBlock()
        {
            // The coded FB resolved during initialization becomes the instance FB of the new DB.
            CreatedBlock = BlockService.CreateDatablock(CreationInformation.Folder.ExtractEncapsulatedCoreObject(),
                CreationInformation.BlockName, CreationInformation.BlockNumber, CreationInformation.FunctionBlock.ExtractEncapsulatedCoreObject(),
                CreationInformation.ProgrammingLanguage, CreationInformation.InitValues);
        }

        private IFBlock GetCodedFunctionBlock()
        {
            // The source must be an instance DB; otherwise an InvalidOperationException naming its
            // runtime type is thrown.
            var idb = BasedBlock as IFInstanceDataBlock;
            if (idb == null)
            {
                throw new InvalidOperationException(BasedBlock.GetType() + " is no IFInstanceDataBlock!");
            }
            var plainFb = idb.FunctionBlock.GetFBlockExtension<IFPlainBlock>();
            // Throws when the source's function block has no coded counterpart, which the message
            // ties to the IDB having no call in the FProgram.
            if (!plainFb.HasCodedBlock)
            {
                throw new InvalidOperationException("The plainBlock: " + plainFb.FBlock.BlockAbsoluteName + " has no coded!" +
                                                    Environment.NewLine +
                                                    "This means, that you are accessing an IDB which has no call in your FProgram");
            }
            return (plainFb.CodedBlock).FBlock;
        }
    }
}
