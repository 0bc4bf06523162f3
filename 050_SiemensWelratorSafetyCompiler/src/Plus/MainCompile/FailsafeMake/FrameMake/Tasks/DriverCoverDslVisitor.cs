/*
 * Visits a driver DSL tree for one driver call. The wiring state for that call is set at
 * construction and never unset, so the inherited Wire and WireFunc visits all target it.
 * CallAndWire children run only for the block of that state. CallBlock hands the state's call
 * instruction to the macro inserter. If and Else pick a branch by the useXp123 condition, and
 * foreach just visits its children once. Macro placement and data-member foreach visits throw
 * NotSupportedException.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Compiler.Interfaces;
    using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Dsl instruction visitor for wiring of driver block calls.
    /// </summary>
    internal class DriverCoverDslVisitor : BaseDslVisitor
    {
        private readonly ISystemMacroInserter m_MacroInserter;

        /// <summary>
        /// Result of the most recent DslIf. A following DslElse runs its children only when this is
        /// false. Before any If has been visited it is false, so an Else without a preceding If
        /// runs.
        /// </summary>
        private bool m_ConditionalResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverCoverDslVisitor"/> class.
        /// </summary>
        /// <param name="wiringSupply">The wiring supply.</param>
        /// <param name="macroInserter">Supply for inserting driver block calls.</param>
        /// <param name="wiringState">The wiring state for the driver wiring/call.</param>
        public DriverCoverDslVisitor(IWiringSupply wiringSupply, ISystemMacroInserter macroInserter, WiringStateElementContainer wiringState)
            : base(wiringSupply, new List<IDslExtension>())
        {
            m_MacroInserter = macroInserter ?? throw new ArgumentNullException(nameof(macroInserter));
            // On a new instance no state exists, so this succeeds. Nothing unsets it, so the state
            // holds for the visitor's lifetime. A null state is not rejected here, but the
            // CallAndWire, CallBlock and If visits read it.
            SetWiringState(wiringState);
        }

        public override void Visit(MacroWireInForeachScope macroWireInForeachScope)
        {
            throw new NotSupportedException();
        }

        public override void Visit(MacroWireToBlock macroWireToBlock)
        {
            throw new NotSupportedException();
        }

        public override void Visit(MacroContainerBasedIndexArrayWireToBlock macroWireToBlock)
        {
            throw new NotSupportedException();
        }

        public override void Visit(CallAndWire callAndWire)
        {
            if (callAndWire == null)
            {
                throw new ArgumentNullException(nameof(callAndWire));
            }

            // CallAndWire sections for other blocks are skipped entirely, so one tree can hold
            // sections for several blocks.
            if (callAndWire.Block == CurrentWiringState.Block)
            {
                callAndWire.Childs.ForEach(p => p.Accept(this));
            }
        }

        public override void Visit(CallBlock callBlock)
        {
            // The visited CallBlock's own block is ignored; the call always comes from the fixed
            // state.
            m_MacroInserter.Insert(CurrentWiringState.CallInstruction);
        }

        public override void Visit(DslDataMemberForeach dslForeach)
        {
            throw new NotSupportedException();
        }

        public override void Visit(DslIf dslIf)
        {
            if (dslIf == null)
            {
                throw new ArgumentNullException(nameof(dslIf));
            }

            bool condRes = false;

            // Only useXp123 is evaluated. Any other condition leaves condRes false, so the
            // matching Else branch runs.
            if (dslIf.Condition == Condition.useXp123)
            {
                // True when any driver call info's code block name contains that substring.
                condRes = CurrentWiringState.ModuleDriverCallInfos.Any(x => x.CodeBlock.Name.Contains("F_PS_XP_"));
            }

            if (condRes)
            {
                dslIf.Childs.ForEach(p => p.Accept(this));
            }

            // Stored after the branch runs, so any nested If's result is overwritten by this If's
            // result before a following Else reads it.
            m_ConditionalResult = condRes;
        }

        public override void Visit(DslElse dslElse)
        {
            if (dslElse == null)
            {
                throw new ArgumentNullException(nameof(dslElse));
            }

            if (!m_ConditionalResult)
            {
                dslElse.Childs.ForEach(p => p.Accept(this));
            }
        }

        public override void Visit(DslForeach dslForeach)
        {
            if (dslForeach == null)
            {
                throw new ArgumentNullException(nameof(dslForeach));
            }

            // There is no iteration here; the children are visited exactly once.
            dslForeach.Childs.ForEach(p => p.Accept(this));
        }

        public override void Visit(DslPackedDataMemberForeach dslForeach)
        {
            throw new NotSupportedException();
        }

        public override void Visit(PlaceMacro placeMacro)
        {
            throw new NotSupportedException();
        }
    }
}
