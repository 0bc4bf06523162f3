/*
 * Creates a new, empty function block for a cover schema. Create reserves the next free system
 * function block number for the stored name and builds init values with a type postfix and
 * automatic numbering. The decorator adds classification values for the stored identity, and the
 * block service creates the function block on the given CPU. The new block then has the schema
 * type saved on it, is hidden from the user and receives the system-generated BRIVOBEX code block
 * settings. The based block passed to Create is not used.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Common.CodedBlockNameService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	public class EmptyCoverSchemaCreator : IBlockCreator
	{
		private readonly IBlockClassificationHeaderDecorator m_BlockClassificationHeaderDecorator;
		private readonly IFCpu m_FCpu;
		private readonly string m_BlockName;
		private readonly ICoverSchemaTypePersistance m_CoverSchemaTypePersistance;
		private readonly IExternalServices m_ExternalServices;
		private readonly ISystemGeneratedBrivobexBlockSettings m_SystemGeneratedBrivobexBlockSettings;
		private readonly ICompileBlockNumbersFinder m_CompileBlockNumbersFinder;
		private readonly FBlockIdentity m_FBlockIdentity;
		private readonly CoverSchemaType m_CoverSchemaType;

		/// <summary>
		/// Only the decorator, external services, BRIVOBEX settings and identity are null-checked; the
		/// other arguments are used unchecked in Create.
		/// </summary>
		internal EmptyCoverSchemaCreator(
			IBlockClassificationHeaderDecorator classificationHeaderDecorator,
			string blockName,
			IFCpu fCpu,
			ICoverSchemaTypePersistance coverSchemaTypePersistance,
			IExternalServices externalServices,
			ISystemGeneratedBrivobexBlockSettings systemGeneratedBrivobexBlockSettings,
			ICompileBlockNumbersFinder compileBlockNumbersFinder,
			FBlockIdentity fBlockIdentity,
			CoverSchemaType coverSchemaType)
		{
			if (classificationHeaderDecorator == null) throw new ArgumentNullException(nameof(classificationHeaderDecorator));
			if (externalServices == null) throw new ArgumentNullException(nameof(externalServices));
			if (systemGeneratedBrivobexBlockSettings == null) throw new ArgumentNullException(nameof(systemGeneratedBrivobexBlockSettings));
			if (fBlockIdentity == null) throw new ArgumentNullException(nameof(fBlockIdentity));

			m_BlockClassificationHeaderDecorator = classificationHeaderDecorator;
			m_BlockName = blockName;
			m_FCpu = fCpu;
			m_CoverSchemaTypePersistance = coverSchemaTypePersistance;
			m_ExternalServices = externalServices;
			m_SystemGeneratedBrivobexBlockSettings = systemGeneratedBrivobexBlockSettings;
			m_CompileBlockNumbersFinder = compileBlockNumbersFinder;
			m_FBlockIdentity = fBlockIdentity;
			m_CoverSchemaType = coverSchemaType;
		}

		#region Implementation of IBlockCreator

		public IFBlock Create(IFBlock basedBlock)
		{
			// The number is looked up with compile feedback before the block exists, using the
			// same name that CreateFunctionBlock later receives.
			var blockNumber = m_CompileBlockNumbersFinder.FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass.FunctionBlock, m_BlockName);
			// A new collection is built on each call, so repeated Create calls share no init
			// values.
			var initValues = new NameObjectCollection()
			{
				{"TypePostfix", "Safety"},
				{"AutoNumber", true},
			};
			// Decoration runs after the two fixed entries are added and before creation, so its
			// additions reach the block service.
			m_BlockClassificationHeaderDecorator.DecorateInitialValues(initValues, m_FBlockIdentity);

			var fFunctionBlock = m_ExternalServices.GetBlockService().CreateFunctionBlock(m_FCpu, m_BlockName, blockNumber, initValues);

			// The schema type is saved onto the new block before it is hidden and before the BRIVOBEX
			// settings are applied.
			m_CoverSchemaTypePersistance.Save(fFunctionBlock, m_CoverSchemaType);
			fFunctionBlock.HiddenFromUser = true;
			m_SystemGeneratedBrivobexBlockSettings.ApplyCodeBlockSettings(fFunctionBlock);
			// The newly created block is returned, never the based block.
			return fFunctionBlock;
		}

		#endregion
	}
}
