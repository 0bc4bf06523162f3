/*
 * Creates the global FIO status block for one CPU. The init values hold only automatic numbering
 * and are decorated with a fixed identity. A unique block name is derived from the stored name,
 * and the block service creates the block with the type and language from
 * GlobalFioStatusBlockCreationData. The returned block is marked as having failsafe intent.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;
using Siemens.Welrator.Safety.Tia.LoadService;
using Siemens.Automation.ObjectFrame.NameService;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class GlobalFioStatusBlockCreator : IGlobalFioStatusBlockCreator
	{
		private readonly IBlockClassificationHeaderDecorator m_BlockClassificationHeaderDecorator;
		private readonly IFCpu m_FCpu;
		private readonly string m_BlockName;
		private readonly IExternalServices m_ExternalServices;
		private readonly IBlocksFinder m_BlocksFinder;


		/// <summary>
		/// The block service is fetched from the external services on every access rather than
		/// stored.
		/// </summary>
		private IBlockServiceWrapper BlockService { get {return m_ExternalServices.GetBlockService(); }}

		public GlobalFioStatusBlockCreator(IBlockClassificationHeaderDecorator blockClassificationHeaderDecorator, IFCpu fCpu, string blockName, IExternalServices externalServices, IBlocksFinder blocksFinder)
		{
			m_BlockClassificationHeaderDecorator = blockClassificationHeaderDecorator;
			m_FCpu = fCpu;
			m_BlockName = blockName;
			m_ExternalServices = externalServices;
			m_BlocksFinder = blocksFinder;
		}

		public IGlobalFIOStatusBlock CreateGlobalFioStatusBlock()
		{
			var initValues = new NameObjectCollection
			{
				{"AutoNumber", true},
			};
			// The decorated init values are passed to CreateGlobalFIOBlock.
			m_BlockClassificationHeaderDecorator.DecorateInitialValues(initValues,
				new FBlockIdentity(BlockMainRole.Organization, BlockOrigin.SystemUser, BlockGroup.DataBlock,
					BlockName.GlobalFioStatusBlock));
			// The name is looked up again on each call, so it reflects the blocks existing at that
			// moment.
			var fBlock =
				BlockService.CreateGlobalFIOBlock(m_FCpu, GetBlockName(), GlobalFioStatusBlockCreationData.BlockType, GlobalFioStatusBlockCreationData.ProgrammingLanguage, "GlobalFailsafeIoStatus", initValues);
			fBlock.HasFailsafeIntent = true;
			return fBlock;
		}

		private string GetBlockName()
		{
			var blockName = m_BlockName;
			// The stored name is wrapped in a template with a "_{0}" format, and the lookup runs
			// for BlockClass.FunctionBlock using configured references only.
			return m_BlocksFinder.FindUniqueBlockName(BlockNameTemplate.GetObject(blockName, "_{0}"), m_FCpu, BlockClass.FunctionBlock,TRefBehaviour.UseConfiguredReferencesOnly);
		}
	}
}
