/*
 * Creates the hidden coded FC that belongs to a plain safety block, fixing the block type to FC.
 * Naming, numbering, linking and cross-reference handling are left to CodedCreatorBase. Its own
 * steps build the header name from the source block's kind and number and create the block through
 * the block service. They also apply the system-generated BRIVOBEX settings before returning it.
 */
using System;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.Safety.Common.CodedBlockNameService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal class CodedBlockCreator : CodedCreatorBase
    {
        private readonly ISystemGeneratedBrivobexBlockSettings m_SystemGeneratedBrivobexBlockSettings;

        public CodedBlockCreator(IFailsafeObjectFactory failsafeObjectFactory
            , IBlocksFinder blocksFinder
            , ICompileFeedbackProvider compileFeedbackProvider
            , IBlockService blockService
            , IBlockClassificationHeaderDecorator classificationHeaderDecorator
            , IFCpu fCpu
            , IPlainCodedLinkLogic plainCodedLinkLogic
            , IXRefDataBaseSynchronization xRefDataBaseSynchronization
            , ICodedBlockNameService codedBlockNameService
            , ISystemGeneratedBrivobexBlockSettings systemGeneratedBrivobexBlockSettings)
            : base(failsafeObjectFactory
            , blocksFinder
            , compileFeedbackProvider
            , blockService
            , classificationHeaderDecorator
            , fCpu
            , plainCodedLinkLogic
            , BlockClass.FC
            , xRefDataBaseSynchronization
            , codedBlockNameService)
        {
            // The settings are required; a null argument throws ArgumentNullException.
            m_SystemGeneratedBrivobexBlockSettings = systemGeneratedBrivobexBlockSettings ?? throw new ArgumentNullException(nameof (systemGeneratedBrivobexBlockSettings));
        }

        /// <summary>
        /// For a source FB numbered 5 this gives "FCOC5", and for an FC numbered 12 "FCOB12"; any
        /// source that is not an FB also gets "B". On a Plus CPU only the first four characters,
        /// "FCOC" or "FCOB", reach the header.
        /// </summary>
        protected override string HeaderName
        {
            get
            {
                var prefix = new StringBuilder();
                prefix.Append("FCO");
                prefix.Append(IsFunctionBlock ? "C" : "B");
                prefix.Append(BasedBlock.BlockNumber);
                return prefix.ToString();
            }
        }

        private bool IsFunctionBlock
        {
            get
            {
                return BasedBlock.BlockType == BlockClass.FB;
            }
        }

        protected override IFBlock GetFomObject()
        {
            // Unlike the base version, this also applies the system-generated BRIVOBEX settings to the
            // coded FC before returning it.
            var codedFcBlock = (IFCodeBlock) FailsafeObjectFactory.Create<IFCodedBlock>(CreatedBlock.CoreObject).FBlock;
            // Marks the FC hidden just as the base version does, because this override does not
            // call the base.
            codedFcBlock.HiddenFromUser = true;
            m_SystemGeneratedBrivobexBlockSettings.ApplyCodeBlockSettings(codedFcBlock);
            return codedFcBlock;
        }

        protected override void OnCreateBlock()
        {
            // Runs inside CodedCreatorBase.CreateBlock while cross-reference synchronization is
            // paused. BlockType is FC here, taken from the constructor argument during
            // initialization.
            CreatedBlock = BlockService.CreateCodeblock(CreationInformation.Folder.ExtractEncapsulatedCoreObject(),
                CreationInformation.BlockName, CreationInformation.BlockType, CreationInformation.BlockNumber,
                CreationInformation.ProgrammingLanguage, CreationInformation.InitValues);
        }
    }
}
