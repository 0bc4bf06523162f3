/*
 * Creates a coded data block through the CodedCreatorBase pipeline. The constructor keeps no state
 * of its own and hands every service to the base, together with BlockClass.DataBlock as the class
 * of block to make. The overrides supply a fixed header name and the SCLE language, and
 * OnCreateBlock builds the block from the CreationInformation the base has prepared.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Common.CodedBlockNameService;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class CodedFUdtDbCreator : CodedCreatorBase
	{
		/// <summary>
		/// Each argument is forwarded unchanged and in the base constructor's order; only the block
		/// class is fixed here.
		/// </summary>
		public CodedFUdtDbCreator(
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
			// A constant literal, so every block this creator makes gets the same header name.
			get { return "FCDB"; }
		}

		protected override ProgrammingLanguage BlockLanguage
		{
			get { return ProgrammingLanguage.SCLE; }
		}

		protected override void OnCreateBlock()
		{
			// Every argument is read from CreationInformation, so it must be filled before this
			// runs. The fourth argument is null, so no function block is given, and the result is
			// stored in CreatedBlock.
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
