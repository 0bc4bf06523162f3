/*
 * Produces names for the coded blocks of F-blocks. It builds a name template from the F-block's
 * absolute name and picks a block class from the F-block's kind. It then passes both, together
 * with the F-block's F-CPU, to the injected blocks finder, which returns a unique name.
 * GetOrFindUniqueCodedBlockName returns the name of an existing coded block when there is one, and
 * otherwise runs the same lookup.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.CodedBlockNameService
{
	[DlcServiceId("Siemens.Simatic.Safety.Common.CodedBlockNameService.CodedBlockNameService")]
	internal class CodedBlockNameService : ICodedBlockNameService
	{
		private readonly IBlocksFinder m_BlocksFinder;

		public CodedBlockNameService(IBlocksFinder blocksFinder)
		{
			// The finder is required, so a missing one fails at construction instead of at the
			// first name lookup.
			m_BlocksFinder = blocksFinder ?? throw new ArgumentNullException("blocksFinder");
		}

		public string FindUniqueCodedBlockName(IFPlainBlock fPlainBlock)
		{
			if (fPlainBlock == null)
			{
				throw new ArgumentNullException("fPlainBlock");
			}
			BlockClass blockClass = DetermineCodedBlockClass(fPlainBlock);
			// The template combines the F-block's absolute name with the literal arguments "_{0}",
			// "_C" and 1, and BlockNameTemplate and the finder interpret them.
			BlockNameTemplate blockNameTemplate = BlockNameTemplate.GetObject(fPlainBlock.FBlock.BlockAbsoluteName, "_{0}", "_C", 1);
			string blockName = m_BlocksFinder.FindUniqueBlockName(blockNameTemplate, fPlainBlock.FBlock.FCpu, blockClass, TRefBehaviour.ComputeNewName);
			return blockName;
		}

		[Obsolete("Exists because of incremental changes in CCO. It is meant to fill the gap in the TIA <-> CCO Export and Import logic until the (pre)creation of coded blocks gets overhauled.")]
		public string GetOrFindUniqueCodedBlockName(IFPlainBlock fPlainBlock)
		{
			if (fPlainBlock == null)
			{
				throw new ArgumentNullException("fPlainBlock");
			}
			// If a coded block already exists, its name is returned, so repeated calls give the
			// same name instead of computing a new one.
			if (fPlainBlock.HasCodedBlock)
			{
				return fPlainBlock.CodedBlock.Name;
			}
			return FindUniqueCodedBlockName(fPlainBlock);
		}

		/// <summary>
		/// Code F-blocks map to Function, while instance, shared and UDT-based F data blocks all
		/// map to FunctionBlock. Any other kind throws InvalidOperationException, and that
		/// exception then surfaces from FindUniqueCodedBlockName.
		/// </summary>
		private BlockClass DetermineCodedBlockClass(IFPlainBlock fPlainBlock)
		{
			IFBlock fBlock = fPlainBlock.FBlock;
			if (fBlock is IFCodeBlock)
			{
				return BlockClass.Function;
			}
			if (fBlock is IFInstanceDataBlock)
			{
				return BlockClass.FunctionBlock;
			}
			if (fBlock is IFSharedDataBlock)
			{
				return BlockClass.FunctionBlock;
			}
			if (fBlock is IFUdtFDataBlock)
			{
				return BlockClass.FunctionBlock;
			}
			throw new InvalidOperationException("Couldn't determine BlockClass for the basedBlock '" + fBlock.Name + "'");
		}
	}
}
