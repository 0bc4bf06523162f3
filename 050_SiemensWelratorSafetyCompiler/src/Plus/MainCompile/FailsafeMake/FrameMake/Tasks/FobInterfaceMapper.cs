/*
 * Resolves the compile interface member set to use when wiring a given frame block in the current
 * runtime group. Fixed frame-logic and control blocks are looked up as instances on the plain
 * tree's runtime group. System acknowledgement blocks come from the coded tree's used system
 * blocks. Blocks that depend on the call being wired are read from the wiring state: its call
 * info, nested callables, cover counterpart interface, current module driver or time-consuming
 * interface. Block values with no case throw ArgumentException.
 */
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    /// <summary>
    /// Extends InterfaceMapper with lookups on the plain tree; the resolver and coded tree go to
    /// the base constructor, and m_CodedTree used below is the base's copy.
    /// </summary>
    internal class FobInterfaceMapper : InterfaceMapper
    {
        /// <summary>
        /// Root of every fixed-instance lookup; its Runtimegroup is read again on each call rather
        /// than cached.
        /// </summary>
        private readonly IPlainTree m_PlainTree;

        public FobInterfaceMapper(IDataMemberResolver dataMemberResolver, IPlainTree plainTree, ICodedTree codedTree) : base(dataMemberResolver, codedTree)
        {
            this.m_PlainTree = plainTree;
        }

        /// <summary>
        /// Each case returns the members that describe the block's interface; cases that read the
        /// wiring state depend on it describing the call currently being wired.
        /// </summary>
        protected override IContainedMembersBase<ICompileInterfaceMember> GetCompileInterface(Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block block, WiringStateElementContainer wiringState, uint qAnalogBlockIndex)
        {
            // The switch runs on this copy, while the case bodies still use block itself for name
            // comparisons.
            Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block block1 = block;
            switch (block1)
            {
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_CtrlRt:
                    return this.m_PlainTree.Runtimegroup.FrameLogicBlocks.CtrlRtInstance.CompileInterface;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.Control_1_FCPU:
                    {
                        IFRuntimegroup rtg = this.m_PlainTree.Runtimegroup;
                        // Takes the Control1 instance of the other runtime group in the same
                        // failsafe program. Single needs exactly one group whose ID differs from
                        // the current one: with groups 1 and 2 and current group 1 it returns
                        // group 2, but a third group with another ID makes Single throw
                        // InvalidOperationException.
                        return rtg.FCpu.FailsafeProgram.Runtimegroups.Single(t => t.RuntimegroupID != rtg.RuntimegroupID).ControlBlocks.Control1Instance.CompileInterface;
                    }
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.Control_1:
                    return this.m_PlainTree.Runtimegroup.ControlBlocks.Control1Instance.CompileInterface;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.Control_2:
                    return this.m_PlainTree.Runtimegroup.ControlBlocks.Control2Instance.CompileInterface;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.Control_D:
                    return this.m_PlainTree.Runtimegroup.ControlBlocks.ControlDInstance.CompileInterface;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_FEtLI:
                    return this.m_PlainTree.Runtimegroup.FrameLogicBlocks.FEtLIInstance.CompileInterface;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_SystemAckOp:
                    return this.m_PlainTree.Runtimegroup.FrameLogicBlocks.SystemAckOpInstance.CompileInterface;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_SystemAckDb:
                    // Unlike the SystemAckOp case, this goes from the instance through its
                    // plain-block extension to the coded block and returns the interface of its
                    // instance data block, not of the instance itself.
                    return this.m_PlainTree.Runtimegroup.FrameLogicBlocks.SystemAckOpInstance.GetFBlockExtension<IFPlainBlock>().CodedBlock.GetFBlock<IFInstanceDataBlock>().CompileInterface;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_CtrlSm:
                    return this.m_PlainTree.Runtimegroup.FrameLogicBlocks.CtrlSmInstance.CompileInterface;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_CtrlBaseId:
                    return this.m_PlainTree.Runtimegroup.FrameLogicBlocks.CtrlBaseIdInstance.CompileInterface;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.Processline_LSM:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.Cover_LSM:
                    // Both LSM blocks are wired against the interface of the call itself.
                    return wiringState.CallInfo.CompileInterfaceMembers;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FAckG:
                    {
                        IBlockEvtalinble ackGl;
                        // The Boolean result is not consulted, so this case requires a plain
                        // acknowledgement block to be registered for the runtime group before the
                        // member access below.
                        this.m_CodedTree.UsedSystemBlocks.TryGetPlainAckGlForRuntimegroup(this.m_PlainTree.Runtimegroup, out ackGl);
                        return ackGl.CompileInterfaceMembers;
                    }
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.GAckOp:
                    {
                        IBlockEvtalinble codedAckGl;
                        // Same precondition as FAckG, but for the coded acknowledgement block of
                        // the runtime group.
                        this.m_CodedTree.UsedSystemBlocks.TryGetCodedAckGlForRuntimegroup(this.m_PlainTree.Runtimegroup, out codedAckGl);
                        return codedAckGl.CompileInterfaceMembers;
                    }
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_FOut_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_FOut_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_FIn_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_FIn_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_CtrlDiag:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FrameLogic_CtrlDiagCoordinator:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixin_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixin_MonInst:
                    // These monitoring, diagnosis and mixin instances also use the interface of
                    // the call being wired.
                    return wiringState.CallInfo.CompileInterfaceMembers;
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.CoverActToMst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.CoverErrToMst:
                    {
                        ICallable coverWiringState = wiringState.CallInfo;
                        // The enum name is matched as a case-sensitive substring of the called
                        // code block's name. If the call is to the requested cover (a code block
                        // named with "CoverErrToMst" for block CoverErrToMst), its own interface
                        // is returned; otherwise the call is the other cover and the counterpart
                        // interface stored in the wiring state stands in.
                        if (coverWiringState.CodeBlock.Name.Contains(block.ToString()))
                        {
                            return coverWiringState.CompileInterfaceMembers;
                        }
                        else
                        {
                            return wiringState.CoverInOutCounterPartInterface;
                        }
                    }
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixinSend_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixinSend_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FSendRel_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FSendRel_MonInst:
                    {
                        ICallable sendCoverWiringState = wiringState.CallInfo;
                        // When the call is the error-to-master cover, the send blocks map to the
                        // M_REC child of the counterpart interface. Otherwise they map to the one
                        // nested callable whose code block name contains "RCV"; Single throws if
                        // none or more than one matches.
                        if (sendCoverWiringState.CodeBlock.Name.Contains(Block.CoverErrToMst.ToString()))
                        {
                            return wiringState.CoverInOutCounterPartInterface.GetChildByName("M_REC");
                        }
                        else
                        {
                            return sendCoverWiringState.BlockEvtalinbles.Single(p => p.CodeBlock.Name.Contains("RCV")).CompileInterfaceMembers;
                        }
                    }
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixinReceive_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixinReceive_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FReceiveRel_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FReceiveRel_MonInst:
                    {
                        // Picks the single nested callable whose library display name equals this
                        // enum member's name, e.g. "FReceiveRel_MonInst"; zero or several matches
                        // make Single throw.
                        return wiringState.CallInfo.BlockEvtalinbles.Single(t => LibraryDisplayNameMatchesBlockEnum(t, block)).CompileInterfaceMembers;
                    }
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.RcvCovers_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.RcvCovers_MSTInst:
                    {
                        ICallable coverWiringState = wiringState.CallInfo;
                        // Mirror of the send case: a call to the activation-to-master cover maps
                        // to the M_SEND child of the counterpart interface, otherwise to the one
                        // nested callable whose code block name contains "SEND".
                        if (coverWiringState.CodeBlock.Name.Contains(Block.CoverActToMst.ToString()))
                        {
                            return wiringState.CoverInOutCounterPartInterface.GetChildByName("M_SEND");
                        }
                        else
                        {
                            return coverWiringState.BlockEvtalinbles.Single(p => p.CodeBlock.Name.Contains("SEND")).CompileInterfaceMembers;
                        }
                    }
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.SendCovers_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.SendCovers_MSTInst:
                    {
                        // Send covers are wired against the module driver the wiring state
                        // currently holds, not against the call info.
                        return wiringState.CurrentModuleDriverEvtalinble.CompileInterfaceMembers;
                    }
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FOut_In_F_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FOut_In_F_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FOut_In_Q_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FOut_In_Q_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FOut_F_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FOut_F_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FIn_Q_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FIn_Q_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixin_DF_In_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixin_DF_In_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixin_Separation_MSTInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FMixin_Separation_MonInst:
                case Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block.FLimit:
                    {
                        // All of these blocks share the interface the wiring state builds through
                        // GetTimeConsumingInterface.
                        return wiringState.GetTimeConsumingInterface();
                    }
                default:
                    // Reached for every Block value without a case, including ones added to the
                    // enum later, so a new block fails loudly instead of getting a wrong
                    // interface.
                    throw new ArgumentException(string.Format(
                        "Cannot get a compile interface from block {0}. To support the block, add a case entry to this interface.",
                        block));
            }
        }

        private bool LibraryDisplayNameMatchesBlockEnum(IBlockEvtalinble blockEvtalinble, Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block block)
        {
            // True only when the callable has a code block whose Block is an IFBlock and whose
            // library part display name equals the enum member name. Without a code block, or with
            // a non-IFBlock, the conditional yields null; the null-conditional access then yields
            // null too, as it does for a null FLibBlock, and null compared with the name string is
            // false.
            return (blockEvtalinble.HasCodeBlock && blockEvtalinble.CodeBlock.Block is IFBlock
                ? blockEvtalinble.CodeBlock.FLibBlock
                : null)?.LibraryPartDisplayName == block.ToString();
        }
    }
}
