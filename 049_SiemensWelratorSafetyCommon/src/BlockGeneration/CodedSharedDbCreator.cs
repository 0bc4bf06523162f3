/*
 * Creates a coded data block by way of CodedCreatorBase. The constructor only forwards its
 * services to the base, fixing the block class to BlockClass.DataBlock. The overrides return a
 * constant header name and the SCLE language, and OnCreateBlock creates the data block from the
 * values already placed in CreationInformation.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Common.CodedBlockNameService;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class CodedSharedDbCreator : CodedCreatorBase
	{
		/// <summary>
		/// No fields are set here; all dependencies go straight to the base constructor.
		/// </summary>
		public CodedSharedDbCreator(
			IFailsafeObjectFactory failsafeObjectFactory,
			IBlocksFinder blocksFinder,
			ICompileFeedbackProvider compileFeedbackProvider,
			IBlockService blockService,
			IBlockClassificationHeaderDecorator classificationHeaderDecorator,
			IFCpu fCpu,
			IPlainCodedLinkLogic plainCodedLinkLogic,
			Siemens.Welrator.PlcLanguages.Crossreference.IXRefDataBaseSynchronization xRefDataBaseSynchronization,
			ICodedBlockNameService codedBlockNameService
		   )
			: base(failsafeObjectFactory,
				blocksFinder,
				compileFeedbackProvider,
				blockService,
				classificationHeaderDecorator,
				  fCpu,
				  plainCodedLinkLogic,
				 BlockClass.DataBlock,
				xRefDataBaseSynchronization,
				codedBlockNameService
				)
		{
		}

		#region overrides of CodedCreatorBase

		protected override string HeaderName
		{
			// Returned unchanged for every block this creator produces.
			get { return "FCDB"; }
		}

		protected override ProgrammingLanguage BlockLanguage
		{
			get { return ProgrammingLanguage.SCLE; }
		}

		protected override void OnCreateBlock()
		{
			// Relies on CreationInformation being complete, since folder, name, number, language
			// and init values all come from it; the null argument means no function block is
			// attached. The new block is kept in CreatedBlock.
			this.CreatedBlock = BlockService.CreateDatablock(CreationInformation.Folder.ExtractEncapsulatedCoreObject(),
				CreationInformation.BlockName,
				CreationInformation.BlockNumber,
				null,
				CreationInformation.ProgrammingLanguage,
				CreationInformation.InitValues);
		}

		#endregion
	}
}
