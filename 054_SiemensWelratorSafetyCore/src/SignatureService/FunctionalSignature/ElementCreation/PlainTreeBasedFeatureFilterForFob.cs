/*
 * Strips unneeded calls out of a code template for the F-organisation block, judged by the
 * features the plain tree actually uses. A visitor walks from the template to its groups, then to
 * each group's children and each operation's operator and operands. A stack records the operation
 * currently being walked and whether its operator is a call. When an operand of such a call
 * carries a parameter type whose feature predicate returns false, the operation and its parent
 * group are queued. Removal happens only after the whole walk, so group children are not changed
 * while they are being enumerated.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Common.Helper;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    internal class PlainTreeBasedFeatureFilterForFob : ICodeExpectationFeatureFilter, IExpectationVistor<LogicGroup, bool>
    {
        private readonly IPlainTree m_PlainTree;

        /// <summary>
        /// Maps a parameter type to a predicate that says whether the feature is needed. A false
        /// result causes removal. Parameter types missing from the map never cause removal.
        /// </summary>
        private readonly IDictionary<ParameterType, Func<Operation, IPlainTree, bool>>
            m_FobOperationToFeatureFilter;

        /// <summary>
        /// Peek in the operator and operand visits always refers to the innermost operation being
        /// walked, so those visits need an enclosing operation visit, or Peek on the empty stack
        /// throws.
        /// </summary>
        private readonly Stack<OperationStateInfo> m_CurrentOperation = new Stack<OperationStateInfo>();

        /// <summary>
        /// Pairs of parent group and operation, filled during the walk and applied by ApplyFilter.
        /// </summary>
        private readonly IList<Tuple<LogicGroup, GroupChild>> m_GroupchildrenToRemove =
            new List<Tuple<LogicGroup, GroupChild>>();

        /// <summary>
        /// Only operations whose operator has this type are checked for filtering.
        /// </summary>
        private readonly OperatorType m_OperatorType = OperatorType.Call;

        private readonly Func<IPlainTree, bool> m_NeedsFetLiExpectation =
            new LazyValueMap<IPlainTree, bool>(NeedsFetLiExpectation).GetterFunc();

        private readonly Func<IPlainTree, bool> m_NeedsPlainAckOpExpectation =
            new LazyValueMap<IPlainTree, bool>(NeedsPlainAckOpExpectation).GetterFunc();

        public PlainTreeBasedFeatureFilterForFob(IPlainTree plainTree)
        {
            this.m_PlainTree = plainTree ?? throw new ArgumentNullException(nameof(plainTree));
            // The two CPU communication entries are method groups that take the operation but
            // decide only from the plain tree.
            this.m_FobOperationToFeatureFilter = new Dictionary<ParameterType, Func<Operation, IPlainTree, bool>>
            {
                {
                    ParameterType.F_ET_LI,
                    (op, plain) => this.m_NeedsFetLiExpectation(plain)
                },
                {
                    ParameterType.F_ACK_OP_Plain,
                    (op, plain) => this.m_NeedsPlainAckOpExpectation(plain)
                },
                {
                    ParameterType.F_ACK_OP_Coded,
                    (op, plain) => NeedsCodedAckOpExpectation(plain)
                },
                {
                    ParameterType.F_CTRL_SM,
                    (op, plain) => NeedsCtrlSmExpectation(plain)
                },
                {
                    ParameterType.F_CTRL_BASEID,
                    (op, plain) => NeedsCtrlBaseIdExpectation(plain)
                },
                {
                    ParameterType.F_CPU_Communication_RCV,
                    NeedsCpuCommRcvExpectation
                },
                {
                    ParameterType.F_CPU_Communication_Send,
                    NeedsCpuCommSendExpectation
                }
            };
        }

        /// <summary>
        /// Mutates the given template in place and returns the same instance. Removals queued by
        /// earlier calls are discarded before each call.
        /// </summary>
        public CodeTemplate FilterByUnusedFeature(CodeTemplate codeTemplate)
        {
            // Clearing first keeps removals collected for an earlier template from being applied
            // to this one. Collecting must finish before ApplyFilter runs.
            this.m_GroupchildrenToRemove.Clear();
            this.CollectData(codeTemplate);
            this.ApplyFilter();
            return codeTemplate;
        }

        private void ApplyFilter()
        {
            foreach (Tuple<LogicGroup, GroupChild> item in this.m_GroupchildrenToRemove)
            {
                item.Item1.RemoveChild(item.Item2);
            }
        }

        /// <summary>
        /// Passes null as data. The template and its top-level groups do not use it, and each group
        /// passes itself on to its children as their parent.
        /// </summary>
        private void CollectData(CodeTemplate codeTemplate)
        {
            ((IExpectationVisitable) codeTemplate).Accept(this, null);
        }

        /// <summary>
        /// F_ET_LI is needed when an F_ET_LI instance exists and has a caller, or whenever the
        /// plain ACK_OP is needed.
        /// </summary>
        private static bool NeedsFetLiExpectation(IPlainTree plainTree)
        {
            return (plainTree.Runtimegroup.FrameLogicBlocks.HasFEtLIInstance &&
                    plainTree.Runtimegroup.FrameLogicBlocks.FEtLIInstance.HasCaller) ||
                   NeedsPlainAckOpExpectation(plainTree);
        }

        /// <summary>
        /// The coded and plain ACK_OP parameters share the same condition.
        /// </summary>
        private static bool NeedsCodedAckOpExpectation(IPlainTree plainTree)
        {
            return NeedsPlainAckOpExpectation(plainTree);
        }

        /// <summary>
        /// Together with NeedsCtrlSmExpectation this splits one case. With program settings present
        /// and safety mode able to be disabled, a supported timeout needs F_CTRL_SM and an
        /// unsupported one needs ACK_OP. Without settings, or if safety mode cannot be disabled,
        /// neither is needed.
        /// </summary>
        private static bool NeedsPlainAckOpExpectation(IPlainTree plainTree)
        {
            var cpu = plainTree.Runtimegroup.FCpu;
            return cpu.HasFProgramSettings
                   && cpu.FProgramSettings.SafetyModeCanBeDisabled
                   && !cpu.FProgramSettings.DisabledSafetyModeTimeoutSupported;
        }

        private static bool NeedsCtrlSmExpectation(IPlainTree plainTree)
        {
            var cpu = plainTree.Runtimegroup.FCpu;
            return cpu.HasFProgramSettings
                   && cpu.FProgramSettings.SafetyModeCanBeDisabled
                   && cpu.FProgramSettings.DisabledSafetyModeTimeoutSupported;
        }

        private static bool NeedsCtrlBaseIdExpectation(IPlainTree plainTree)
        {
            return plainTree.Runtimegroup.FCpu.IsBaseIdSupported;
        }

        public bool Visit(CodeTemplate element, LogicGroup data)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            foreach (var logicGroup in element.Groups)
            {
                ((IExpectationVisitable) logicGroup).Accept(this, null);
            }

            return true;
        }

        public bool Visit(LogicGroup element, LogicGroup data)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // A group with no operation anywhere beneath it is skipped, along with all its
            // children.
            if (!element.ContainsAnyOperationDeep())
            {
                return true;
            }

            // Each child gets this group as its parent, so a queued operation is later removed
            // from the group that directly holds it.
            foreach (var child in element.Children)
            {
                ((IExpectationVisitable) child).Accept(this, element);
            }

            return true;
        }

        public bool Visit(Operation element, LogicGroup parent)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // The entry starts unflagged. The operator is visited before the operands, so a call
            // flag is already set when the operands are checked.
            this.m_CurrentOperation.Push(OperationStateInfo.GetNew(element, false, parent));
            ((IExpectationVisitable) element.Operator).Accept(this, parent);
            foreach (var operand in element.Operands)
            {
                ((IExpectationVisitable) operand).Accept(this, parent);
            }

            // Popping restores the outer operation, if any, for visits that follow.
            this.m_CurrentOperation.Pop();
            return true;
        }

        public bool Visit(Operator element, LogicGroup parent)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if (element.Type == this.m_OperatorType)
            {
                // Marks the enclosing operation as a call whose operands must be checked.
                this.m_CurrentOperation.Peek().MustBeCheckedForFiltering = true;
            }

            return true;
        }

        public bool Visit(Operand element, LogicGroup parent)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            var operationStateInfo = this.m_CurrentOperation.Peek();
            if (operationStateInfo.MustBeCheckedForFiltering)
            {
                var operationToInspect = operationStateInfo.Operation;
                // Example: a call operand with an F_CTRL_SM parameter on a CPU whose disabled
                // safety mode timeout is not supported makes NeedsCtrlSmExpectation return false,
                // so the operation is queued.
                if (element.Parameter.Select(t => t.Type)
                    .Any(t => this.m_FobOperationToFeatureFilter.ContainsKey(t) &&
                              !this.m_FobOperationToFeatureFilter[t](operationToInspect, this.m_PlainTree)))
                {
                    this.m_GroupchildrenToRemove.Add(
                        new Tuple<LogicGroup, GroupChild>(operationStateInfo.Parent, operationToInspect));
                }
            }

            return true;
        }

        private static bool NeedsCpuCommSendExpectation(Operation operation, IPlainTree plainTree)
        {
            return CpuComBlock(plainTree, BlockName.BLOCK_ID_232);
        }

        private static bool NeedsCpuCommRcvExpectation(Operation operation, IPlainTree plainTree)
        {
            return CpuComBlock(plainTree, BlockName.BLOCK_ID_233);
        }

        /// <summary>
        /// True only when the runtime group has a valid F-organisation block and at least one plain
        /// block has an extension with the given block name. Send passes BLOCK_ID_232 and receive
        /// passes BLOCK_ID_233.
        /// </summary>
        private static bool CpuComBlock(IPlainTree plainTree, BlockName blockType)
        {
            return plainTree.Runtimegroup.HasValidFob && plainTree.GetAllPlainBlocks().Any(t =>
                       t.FBlock.HasBlockExtension && t.FBlock.FBlockExtension.BlockName == blockType);
        }

        /// <summary>
        /// Holds the walk state for one operation: the operation, its parent group, and whether its
        /// operator marked it for checking.
        /// </summary>
        private class OperationStateInfo
        {
            private OperationStateInfo(Operation operation, bool mustBeCheckedForFiltering, LogicGroup logicGroup)
            {
                this.Operation = operation;
                this.MustBeCheckedForFiltering = mustBeCheckedForFiltering;
                this.Parent = logicGroup;
            }

            public Operation Operation { get; }

            public bool MustBeCheckedForFiltering { get; set; }

            public LogicGroup Parent { get; }

            public static OperationStateInfo GetNew(Operation operation, bool mustBeFilteredAway, LogicGroup parent)
            {
                return new OperationStateInfo(operation, mustBeFilteredAway, parent);
            }
        }
    }
}
