/*
 * Drives the write-out of the coded tree in three separate calls: macro code generation for
 * blocks, persistence of data block values, and interface updates. A developer setting can switch
 * off each of the first two. WriteTree creates one macro machine and passes it each distinct block
 * that needs generation or code deletion. While it runs, XRef database synchronization is moved
 * from Disable to Ignore. Data block writing and interface updating both work on the shared DB
 * callables followed by the instance block callables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
	internal class TreeWriter : ICodedTreeWriter
	{
		private readonly IFailsafeDevSetting m_FailsafeDevSetting;
		private readonly IFCodeGenerationBlFactory m_BlFactory;
		private readonly IXRefDataBaseSynchronization m_XRefDataBaseSynchronization;

		public TreeWriter(IFailsafeDevSetting failsafeDevSetting, IFCodeGenerationBlFactory blFactory, IXRefDataBaseSynchronization xRefDataBaseSynchronization)
		{
			m_FailsafeDevSetting = failsafeDevSetting;
			m_BlFactory = blFactory;
			m_XRefDataBaseSynchronization = xRefDataBaseSynchronization;
		}

		public void WriteTree(ICodedTree codedTree, IProgressFeedback progressFeedback, IFCompileData fCompileData)
		{
			if (codedTree == null)
			{
				throw new ArgumentNullException("codedTree");
			}

			if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SuppressMacroCodeGeneration))
			{
				return;
			}

			// The using restores the Disable state even when generation throws.
			using (DeactivateXRefDataBaseSynchronizationIfNeccessary())
			{
				var macroMachine = m_BlFactory.CreateMacroMachine();

				WriteBlocks(codedTree, progressFeedback, macroMachine, fCompileData);
			}
		}

		public void WriteDatablocks(ICodedTree codedTree, IProgressFeedback progressFeedback)
		{
			if (codedTree == null)
			{
				throw new ArgumentNullException("codedTree");
			}

			if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SuppressDataBlockPersistence))
			{
				return;
			}

			// The resolver with cache comes back through the out parameter and is disposed only
			// after every writer has run.
			var dbValueWriters = m_BlFactory.CreateDbValueWriter(GetDataBlockEvtalinbles(codedTree), out var dataMemberResolverWithCache);

			using (dataMemberResolverWithCache)
			{
				var fCpu = codedTree.FCpu;
				foreach (var dbValueWriter in dbValueWriters)
				{
					// Cancellation is checked before each data block, so a cancel stops between
					// blocks, not inside one.
					progressFeedback.CheckUserCanceledCompile(fCpu);

					UpdateFeedback(progressFeedback, dbValueWriter.BlockEvtalinble.DataBlock);

					dbValueWriter.WriteValues();
				}
			}
		}

		private IEnumerable<IBlockEvtalinble> GetDataBlockEvtalinbles(ICodedTree codedTree)
		{
			return codedTree.SharedDbEvtalinbles.Concat(codedTree.InstanceBlockCallables);
		}

		public void UpdateBlockInterface(ICodedTree codedTree, IProgressFeedback progressFeedback)
		{
			// Cancellation is checked once, before any interface is updated.
			progressFeedback.CheckUserCanceledCompile(codedTree.FCpu);
			m_BlFactory.CreateBlockInterfaceUpdater(GetDataBlockEvtalinbles(codedTree))
				.ForEach(x => x.UpdateInterfaces());
		}

		private void WriteBlocks(ICodedTree codedTree, IProgressFeedback progressFeedback, IMacroMachine macroMachine, IFCompileData fCompileData)
		{
			// Distinct keeps a block that appears twice in the tree from being generated twice.
			foreach (var instructionBlock in codedTree.Where(t => t.GenerationNeeded || t.NeedsCodeDeletion).Distinct())
			{
				// A block marked for deletion must be empty; it is still sent to GenerateBlock
				// below, and a non-empty one throws with the block name.
				if (instructionBlock.NeedsCodeDeletion && instructionBlock.Any())
				{
					throw new InvalidOperationException("Blocks marked for deletion are not allowed to contain any instructions: " + instructionBlock.Name);
				}

				// The block is recorded as rewritten before generation, and the cast throws if it
				// is not a code block.
				fCompileData.AddRewrittenCodedBlock((IFCodeBlock)instructionBlock.Block);
				UpdateFeedback(progressFeedback, instructionBlock.Block);
				macroMachine.GenerateBlock(instructionBlock);
			}
		}

		private void UpdateFeedback(IProgressFeedback progressFeedback, IOfflineBlockBase fBlock)
		{
			progressFeedback.UpdateProgress(String.Format(PlusCompileResources.WritingCodedSafetyProgramBlock,
				fBlock.Name,
				fBlock.BlockAbsoluteName));
		}

		/// <summary>
		/// FIX-75061
		/// </summary>
		private IDisposable DeactivateXRefDataBaseSynchronizationIfNeccessary()
		{
			// Only the Disable state is changed; any other state is left as it is, and a
			// disposable that does nothing is returned.
			var syncState = m_XRefDataBaseSynchronization.GetSynchronizationState();
			var iecplUtilitiesWrapper = IecplUtilitiesWrapper.GetInstance();
			if (XRefDataBaseSynchronizationState.Disable == syncState)
			{
				m_XRefDataBaseSynchronization.SetSynchronizationState(XRefDataBaseSynchronizationState.Ignore);
				return iecplUtilitiesWrapper.OnDisposeDo(() => m_XRefDataBaseSynchronization.SetSynchronizationState(XRefDataBaseSynchronizationState.Disable));
			}

			return iecplUtilitiesWrapper.OnDisposeDoNoting();
		}
	}
}
