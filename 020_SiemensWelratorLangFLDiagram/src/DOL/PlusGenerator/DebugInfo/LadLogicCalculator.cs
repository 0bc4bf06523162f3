/*
 * Computes ladder-logic result values (RLO) for debug display, where each contact's result also
 * depends on the power flow reaching it from the left. The calculator keeps a stack of branch
 * power flows: an OR opens a branch by pushing the current RLO and closes it when its final result
 * is computed. AND operations take the current power flow at creation and AND each operand into a
 * running RLO, returning the value after the contact. Every step also stores the running RLO
 * without power flow on the calculator, and nested variants skip the power-flow handling in their
 * final results.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System.Collections.ObjectModel;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal class LadLogicCalculator : AbstractLogicCalculator
    {
        private IPartStatusCalculator PartStatusCalculator { get; }

        /// <summary>
        /// Each entry is the RLO at the moment an OR branch was opened; the top entry is the power
        /// flow feeding the innermost open branch.
        /// </summary>
        private Stack<IDebugOperand> BranchedPowerflows { get; } =
            new Stack<IDebugOperand>();

        public LadLogicCalculator(IPartStatusCalculator partStatusCalculator)
        {
            PartStatusCalculator = partStatusCalculator;
        }

        public override ILogicOperation And() =>
            new LadAndLogicOperation(this);

        public override ILogicOperation Or() =>
            new LadOrLogicOperation(this);

        public override ILogicOperation NestedOr() =>
            new LadNestedOrLogicOperation(this);

        public override ILogicOperation NestedAnd() =>
            new LadNestedAndLogicOperation(this);

        public override ILogicOperation Xor()
        {
            // Ladder logic has no XOR element, so requesting one always throws.
            throw new NotSupportedException("XOR is not supported to be calculated for LAD.");
        }


        /// <summary>
        /// After the push, Powerflow returns the value just pushed, so the branch's incoming power
        /// flow equals the RLO at opening.
        /// </summary>
        private IDebugOperand OpenBranchedPowerflow()
        {
            BranchedPowerflows.Push(Rlo);
            return Powerflow;
        }

        /// <summary>
        /// Inside an open branch this is the value at the branch start, not the current RLO, so
        /// ANDs built inside a branch start from the branch's incoming power flow.
        /// </summary>
        private IDebugOperand Powerflow => BranchedPowerflows.Count > 0 ? BranchedPowerflows.Peek() : Rlo;

        /// <summary>
        /// The RLO is set before the stack is checked, so even when an unbalanced close throws, the
        /// RLO has already changed.
        /// </summary>
        private void CloseBranchedPowerflow(IDebugOperand rlo)
        {
            Rlo = rlo;
            if (BranchedPowerflows.Count > 0) {
                BranchedPowerflows.Pop();
            }
            else {
                throw new InvalidOperationException("Unbalanced open/close branched powerflow in logic compile");
            }
        }

        private abstract class AbstractLadLogicOperation : AbstractLogicOperation
        {
            protected AbstractLadLogicOperation(IPartStatusCalculator partStatusCalculator) : base(partStatusCalculator)
            {
            }

            /// <summary>
            /// The first operand is detected by the operation's RLO still being null, so the first
            /// value starts the chain instead of being combined.
            /// </summary>
            public override bool IsFirstLogic => Rlo == null;

            public override IDebugOperand AddOperand(
                IDebugOperand operand, CalculationFlags calculationFlags = CalculationFlags.None)
            {
                IDebugOperand operandWithNegation = GetOperandWithNegation(operand, calculationFlags);
                return IsFirstLogic
                    ? CalculateFirstLogic(operandWithNegation)
                    : CalculateLogic(operandWithNegation);
            }
        }

        private class LadAndLogicOperation : AbstractLadLogicOperation
        {
            private readonly LadLogicCalculator m_LadLogicCalculator;
            private IDebugOperand PowerflowIn { get; }

            public LadAndLogicOperation(LadLogicCalculator ladLogicCalculator) : base(ladLogicCalculator.PartStatusCalculator)
            {
                m_LadLogicCalculator = ladLogicCalculator;
                PowerflowIn = ladLogicCalculator.Powerflow;
                // Creating an AND resets the calculator's RLO to the power flow it starts from.
                ladLogicCalculator.Rlo = PowerflowIn;
            }

            /// <summary>
            /// Example: power flow 1 with operands 1 and 0 gives a running RLO of 0, so the final
            /// result is 0.
            /// </summary>
            protected override IDebugOperand CalculateFinalRlo() =>
                PartStatusCalculator.And(Rlo, PowerflowIn);

            protected override IDebugOperand CalculateFirstLogic(IDebugOperand operandWithNegation)
            {
                Rlo = operandWithNegation;

                m_LadLogicCalculator.LadLogicRloWithouPowerFlowIn = Rlo;

                // The running RLO keeps the operand alone, while the returned value, which
                // includes the incoming power flow, is the state after this contact.
                return PartStatusCalculator.And(PowerflowIn, operandWithNegation);
            }

            protected override IDebugOperand CalculateLogic(IDebugOperand operandWithNegation)
            {
                Rlo = PartStatusCalculator.And(Rlo, operandWithNegation);

                m_LadLogicCalculator.LadLogicRloWithouPowerFlowIn = Rlo;

                return PartStatusCalculator.And(Rlo, PowerflowIn);
            }
        }

        private sealed class LadOrLogicOperation : AbstractLadOrLogicOperation
        {
            public LadOrLogicOperation(LadLogicCalculator ladLogicCalculator) : base(ladLogicCalculator)
            {
                // Opening the branch here is balanced by CloseBranchedPowerflow in
                // CalculateFinalRlo, so every OR must reach its final result.
                BranchedPowerflowIn = ladLogicCalculator.OpenBranchedPowerflow();
            }

            protected override IDebugOperand CalculateFinalRlo()
            {
                // Aggregate throws for an empty sequence, so at least one operand must have been
                // added; example: branches 0 and 1 with power flow 1 give 1.
                IDebugOperand rlo = BranchRlos.Aggregate((lhs, rhs) => PartStatusCalculator.Or(lhs, rhs));
                rlo = PartStatusCalculator.And(rlo, BranchedPowerflowIn);
                LadLogicCalculator.CloseBranchedPowerflow(rlo);
                return rlo;
            }
        }

        private sealed class LadNestedOrLogicOperation : AbstractLadOrLogicOperation
        {
            /// <summary>
            /// Does not open or close a branch and does not change the branch stack.
            /// </summary>
            public LadNestedOrLogicOperation(LadLogicCalculator ladLogicCalculator) : base(ladLogicCalculator)
            {
            }

            protected override IDebugOperand CalculateFinalRlo()
            {
                // Returns the OR of the branch values without ANDing in the power flow and without
                // setting the calculator's RLO.
                return BranchRlos.Aggregate((lhs, rhs) => PartStatusCalculator.Or(lhs, rhs));
            }
        }

        private sealed class LadNestedAndLogicOperation : LadAndLogicOperation
        {
            public LadNestedAndLogicOperation(LadLogicCalculator ladLogicCalculator) : base(ladLogicCalculator)
            {
            }

            /// <summary>
            /// Returns the running RLO without ANDing in the incoming power flow, unlike a plain
            /// AND.
            /// </summary>
            protected override IDebugOperand CalculateFinalRlo()
            {
                return Rlo;
            }
        }

        private abstract class AbstractLadOrLogicOperation : AbstractLadLogicOperation
        {
            protected LadLogicCalculator LadLogicCalculator { get; }
            protected IDebugOperand BranchedPowerflowIn { get; set; }
            protected ICollection<IDebugOperand> BranchRlos { get; } =
                new Collection<IDebugOperand>();

            protected AbstractLadOrLogicOperation(LadLogicCalculator ladLogicCalculator) : base(ladLogicCalculator.PartStatusCalculator)
            {
                LadLogicCalculator = ladLogicCalculator;
            }

            /// <summary>
            /// Each branch value is the operand ANDed with the branch's incoming power flow, while
            /// the running RLO is the OR of the plain operands.
            /// </summary>
            protected override IDebugOperand CalculateFirstLogic(IDebugOperand operandWithNegation)
            {
                Rlo = operandWithNegation;
                IDebugOperand branchRlo = PartStatusCalculator.And(BranchedPowerflowIn, operandWithNegation);
                BranchRlos.Add(branchRlo);
                LadLogicCalculator.LadLogicRloWithouPowerFlowIn = Rlo;
                return branchRlo;
            }

            protected override IDebugOperand CalculateLogic(IDebugOperand operandWithNegation)
            {
                Rlo = PartStatusCalculator.Or(Rlo, operandWithNegation);
                IDebugOperand branchRlo = PartStatusCalculator.And(BranchedPowerflowIn, operandWithNegation);
                BranchRlos.Add(PartStatusCalculator.And(BranchedPowerflowIn, operandWithNegation));
                LadLogicCalculator.LadLogicRloWithouPowerFlowIn = Rlo;
                return branchRlo;
            }
        }
    }
}
