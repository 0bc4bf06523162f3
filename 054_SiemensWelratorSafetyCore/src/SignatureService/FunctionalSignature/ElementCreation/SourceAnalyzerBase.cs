/*
 * Shared base for source analyzers over an F-CPU. It holds the factories, tree creator and
 * extension plugins that derived analyzers use, and it resolves data block names against the
 * failsafe program. Name lookups use two lazily built caches: the program's used F-blocks keyed by
 * name, and the set of all block names from the CPU. Both are built on first use and never
 * refreshed. It also feeds data blocks referenced by a code block into the tree creator, filtered
 * by role, group and F-program usage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	internal class SourceAnalyzerBase : DisposableObjectBase
	{
		protected readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
		protected readonly IFCpu m_FCpu;
		protected readonly ISystemCodeStructureTreeCreator m_SystemCodeStructureTreeCreator;
		protected readonly IEnumerable<IFunctionalSignatureExtensionPlugin> m_FunctionalSignatureExtensionPlugins;
		private IDictionary<string, IFBlock> m_UsedFBlocks;
		private HashSet<string> m_BlocknamesDeep;

		private const string DataBlockNotFoundMsg = "The used datablock '{0}' could not be found in the list of used blocks of the f-program";
		protected const string ProgramTreeIsInconsistent = "The created FProgramtree is not in a consistent state";

		protected IFETreeCreator TreeCreator {get; }

		private IDictionary<string, IFBlock> UsedFBlocks
		{
			get
			{
				// Built once on first access; ToDictionary throws ArgumentException if two used
				// blocks share a name.
				return m_UsedFBlocks ?? (m_UsedFBlocks = m_FCpu.FailsafeProgram.UsedFBlocks.ToDictionary(t => t.BlockName));
			}
		}

		private HashSet<string> BlocknamesDeep
		{
			get
			{
				return m_BlocknamesDeep ?? (m_BlocknamesDeep = new HashSet<string>(m_FCpu.GetAllBlocks().Select(t => t.BlockName)));
			}
		}

		protected SourceAnalyzerBase(IFunctionalSignatureBlFactory functionalSignatureBlFactory, 
									 IFETreeCreator treeCreator, 
									 IFCpu fCpu,
									 ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator,
									 IEnumerable<IFunctionalSignatureExtensionPlugin> functionalSignatureExtensionPlugins)
		{
			if (fCpu == null)
			{
				throw new ArgumentNullException("fCpu");
			}
			if (functionalSignatureBlFactory == null)
			{
				throw new ArgumentNullException("functionalSignatureBlFactory");
			}
			if (treeCreator == null)
			{
				throw new ArgumentNullException("treeCreator");
			}
			if (systemCodeStructureTreeCreator == null)
			{
				throw new ArgumentNullException("systemCodeStructureTreeCreator");
			}
			if (functionalSignatureExtensionPlugins == null)
			{
				throw new ArgumentNullException("functionalSignatureExtensionPlugins");
			}

			m_FCpu = fCpu;
			m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
			TreeCreator = treeCreator;
			m_SystemCodeStructureTreeCreator = systemCodeStructureTreeCreator;
			m_FunctionalSignatureExtensionPlugins = functionalSignatureExtensionPlugins;
		}

		protected IFBlock GetExistingBlockByName(string dataBlockName)
		{
			IFBlock dataBlock;
			// A name must be either a used F-block or a known block anywhere in the CPU. A name
			// found only in the deep set returns null, because TryGetValue leaves dataBlock at its
			// default.
			if (!UsedFBlocks.TryGetValue(dataBlockName, out dataBlock) 
				&& !BlocknamesDeep.Contains(dataBlockName))
			{
				throw new FunctionalSignatureException(string.Format(DataBlockNotFoundMsg, dataBlockName));
			}

			return dataBlock;
		}

		protected void AddReferencedDataBlocksForUserKnowHowProtectedBlocks(IFCodeBlock codeBlock, IFBlockReferences fBlockReferences, Func<IFFunctionBlock, bool> filterInstanceDbHandling)
		{
			var functionBlock = codeBlock as IFFunctionBlock;
			// Instance data blocks are added only when the caller's filter accepts the function
			// block, and then only those used in the F-program.
			if (functionBlock != null && filterInstanceDbHandling(functionBlock))
			{
				foreach (var insttanceDb in functionBlock.InstanceDataBlocks.Where(t=>t.UsedInFProgram))
				{
					TreeCreator.AddDataBlock(insttanceDb);
				}
			}

			// Driver and communication cover instances are skipped. Of the rest, blocks whose role
			// is not Standard are always added, and Standard-role blocks only when grouped as
			// Constant or Initialization.
			foreach (var dataBlock in GetUsedInFProgramDataBlocks(fBlockReferences).Where(t => !(t.FBlockExtension is IDriverInstance)
												  && !(t.FBlockExtension is ICommunicationCoverInstance)
												  && (t.FBlockExtension.Role != BlockMainRole.Standard
												  || t.FBlockExtension.Group == BlockGroup.Constant
												  || t.FBlockExtension.Group == BlockGroup.Initialization)))
			{
				TreeCreator.AddDataBlock(dataBlock);
			}
		}

		protected IEnumerable<IFDataBlock> GetUsedInFProgramDataBlocks(IFBlockReferences fBlockReferences)
		{
			// HasDataBlock is checked before DataBlock is read; the query is deferred, so it runs
			// again each time the result is enumerated.
			return fBlockReferences.OfType<IFDataBlockReference>().
				Where(d => d.HasDataBlock && d.DataBlock.IsValid && d.DataBlock.UsedInFProgram).
				Select(d => d.DataBlock);
		}
	}
}
