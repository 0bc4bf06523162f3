/*
 * Registers on a coded tree the instance DBs of the plain tree's runtime group that are not
 * produced by this compile step. The runtime group is added first, then the Control1 instance, the
 * optional CtrlRt instance, and every called instance of F_COMM_DP_DP and F_COMMB_DP_DP. Last
 * comes the disable-safety-mode support instance: the SystemAckOp instance together with its coded
 * counterpart, or failing that the CtrlSm instance. Every registration goes through
 * GetOrCreateCallable, keyed by the same runtime group.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	
	internal class CodedTreeInitOfNonCompilerInstanceDataBlocks : IRegisterOfNonCompilerBlocksOnCodedTree
	{
		private readonly IPlainTree m_PlainTree;
		
		public CodedTreeInitOfNonCompilerInstanceDataBlocks(IPlainTree plainTree)
		{
			this.m_PlainTree = plainTree;
		}
		
		public void RegisterOnCodedTree(ICodedTree codedTree)
		{
			// The group is put on the coded tree before any of its callables are registered
			// against it.
			codedTree.AddNewRuntimeGroup(this.m_PlainTree.Runtimegroup);
			this.AddCtrl1Idb(codedTree);
			this.AddCtrlRtIdb(codedTree);
			this.AddCommDpDpBlocks(codedTree);
			this.RegisterDeactivateSafetyModeSupportBlock(codedTree);
		}
		
		private void AddCtrl1Idb(ICodedTree codedTree)
		{
			this.RegisterInstanceDataBlock(codedTree, this.m_PlainTree.Runtimegroup.ControlBlocks.Control1Instance);
		}
		
		private void AddCtrlRtIdb(ICodedTree codedTree)
		{
			// The CtrlRt instance is optional, so it is registered only when the runtime group has
			// one.
			if (this.m_PlainTree.Runtimegroup.FrameLogicBlocks.HasCtrlRtInstance)
			{
				this.RegisterInstanceDataBlock(codedTree, this.m_PlainTree.Runtimegroup.FrameLogicBlocks.CtrlRtInstance);
			}
		}
		
		private void AddCommDpDpBlocks(ICodedTree codedTree)
		{
			this.AddCommBlockIfCalled(codedTree, BlockName.F_COMM_DP_DP);
			this.AddCommBlockIfCalled(codedTree, BlockName.F_COMMB_DP_DP);
		}
		
		private void AddCommBlockIfCalled(ICodedTree codedTree, BlockName blockName)
		{
			// All instance DBs of the given function block are checked; only those the plain tree
			// actually calls are registered, and uncalled ones are skipped.
			foreach (IFInstanceDataBlock commBlockIdb in this.GetCommBlockInstanceDbs(blockName))
			{
				if (this.m_PlainTree.IsCalledIdb(commBlockIdb))
				{
					this.RegisterInstanceDataBlock(codedTree, commBlockIdb);
				}
			}
		}
		
		private IEnumerable<IFInstanceDataBlock> GetCommBlockInstanceDbs(BlockName blockName)
		{
			// Matches on the name of the function block each instance belongs to. The query is
			// lazy, so it is evaluated during the foreach of the caller.
			return this.m_PlainTree.GetAllInstanceDbs().Where((IFInstanceDataBlock t) => t.FBlockExtension.BlockName == blockName);
		}
		
		private void RegisterDeactivateSafetyModeSupportBlock(ICodedTree codedTree)
		{
			IFRuntimegroupFrameLogicBlocks frameLogicBlocks = this.m_PlainTree.Runtimegroup.FrameLogicBlocks;
			// The SystemAckOp variant needs two registrations: the plain instance, and the coded
			// instance reached through its plain-block extension's CodedBlock. The early return
			// means a CtrlSm instance is not registered whenever a SystemAckOp instance exists.
			if (frameLogicBlocks.HasSystemAckOpInstance)
			{
				IFInstanceDataBlock systemAckOpInstance = frameLogicBlocks.SystemAckOpInstance;
				this.RegisterInstanceDataBlock(codedTree, systemAckOpInstance);
				IFInstanceDataBlock codedInstance = systemAckOpInstance.GetFBlockExtension<IFPlainBlock>().CodedBlock.GetFBlock<IFInstanceDataBlock>();
				this.RegisterInstanceDataBlock(codedTree, codedInstance);
				return;
			}
			if (frameLogicBlocks.HasCtrlSmInstance)
			{
				// The CtrlSm variant has no coded counterpart, so only the plain instance is
				// registered.
				IFInstanceDataBlock ctrlSmInstance = frameLogicBlocks.CtrlSmInstance;
				this.RegisterInstanceDataBlock(codedTree, ctrlSmInstance);
			}
		}
		
		private void RegisterInstanceDataBlock(ICodedTree codedTree, IFInstanceDataBlock instanceDataBlock)
		{
			codedTree.GetOrCreateCallable(this.m_PlainTree.Runtimegroup, instanceDataBlock);
		}
	}
}
