/*
 * Walks a frame's DSL instruction tree and turns it into calls on the supply interfaces. A call
 * instruction looks up or creates a wiring state for its block and then has the block supply
 * create or insert the call. If and else share a remembered condition result. A foreach either
 * runs its children once per enumerated wiring state, setting and unsetting each one, or puts one
 * evtalinble at a time on the current state. Instruction kinds outside the frame tree throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class FobDslVisitor : BaseDslVisitor
    {
        #region private fields

        private readonly IFobDslSupply m_Supply;
        /// <summary>
        /// Holds the result of the most recently completed if, read by the else that follows it; it
        /// starts false, so an else visited before any if runs its children.
        /// </summary>
        private bool m_ConditionalResult;

        #endregion

        #region construction

        public FobDslVisitor(IFobDslSupply supply, IEnumerable<IDslExtension> dslModuleExtensions)
            : base(supply != null ? supply.WiringSupply : null, dslModuleExtensions)
        {
            m_Supply = supply ?? throw new ArgumentNullException("supply");
        }

        #endregion

        #region BaseInstruction

        public override void Visit(CallAndWire callAndWire)
        {
            if (callAndWire == null)
            {
                throw new ArgumentNullException("callAndWire");
            }
            // allowExchange is true here, so a found state whose block is already called is
            // swapped for a fresh call element.
            WiringStateElementContainer moduleCallCreationTarget = ObtainWiringState(callAndWire.Block, true, out bool created);
            m_Supply.BlockSupply.CreateCallInstructionIfNeeded(moduleCallCreationTarget);
            
            foreach (BaseInstruction child in callAndWire.Childs)
            {
                child.Accept(this);
            }

            // Only a state this visit set is unset; a found or exchanged one stays for the
            // enclosing instructions.
            if (created)
            {
                UnsetWiringState();
            }
        }

        public override void Visit(CallBlock callBlock)
        {
            if (callBlock == null)
            {
                throw new ArgumentNullException("callBlock");
            }
            // A plain call allows no exchange: an existing state is used as found, and no children
            // are visited.
            WiringStateElementContainer moduleCallCreationTarget = ObtainWiringState(callBlock.Block, false, out bool created);
            m_Supply.BlockSupply.InsertCall(moduleCallCreationTarget);
            if (created)
            {
                UnsetWiringState();
            }
        }

        public override void Visit(DslIf dslIf)
        {
            if (dslIf == null)
            {
                throw new ArgumentNullException("dslIf");
            }
            bool conditionalResult = false;
            // A condition without a case here leaves the result false, so its children are skipped
            // and a following else runs.
            switch (dslIf.Condition)
            {
                case Condition.SafetyModeCanBeDisabled:
                    conditionalResult = m_Supply.ConditionSupply.IsSafetyModeCanBeDisabled();
                    break;
                case Condition.exists:
                    conditionalResult = m_Supply.ConditionSupply.Exists(dslIf.BlockExist);
                    break;
                case Condition.multipleRtgGroups:
                    conditionalResult = m_Supply.ConditionSupply.HasMultipleRuntimeGroups();
                    break;
                case Condition.disabledSafetyModeTimeout:
                    conditionalResult = m_Supply.ConditionSupply.DisabledSafetyModeTimeout();
                    break;
                case Condition.useXp123:
                    // True when any evtalinble of the current call has a code block whose name
                    // starts with the fixed prefix; this reads the current wiring state directly,
                    // so an enclosing call or foreach must have set one.
                    conditionalResult = CurrentWiringState.CallInfo.BlockEvtalinbles.Any(x => x.CodeBlock.Name.StartsWith("F_PS_XP_"));
                    break;
                case Condition.supportBaseId:
                    // The null-conditional passes null as the name when no wiring state is
                    // current.
                    conditionalResult = m_Supply.ConditionSupply.SupportBaseId(CurrentWiringState?.CallInfo.Callable.DataBlock.Name);
                    break;
            }

            if (conditionalResult)
            {
                foreach (BaseInstruction child in dslIf.Childs)
                {
                    child.Accept(this);
                }
            }
            // Stored only after the children run, so an if nested inside them cannot change the
            // value that the next else at this level reads.
            m_ConditionalResult = conditionalResult;
        }

        public override void Visit(DslElse dslElse)
        {
            if (dslElse == null)
            {
                throw new ArgumentNullException("dslElse");
            }
            if (!m_ConditionalResult)
            {
                foreach (BaseInstruction child in dslElse.Childs)
                {
                    child.Accept(this);
                }
            }
        }

        public override void Visit(DslForeach dslForeach)
        {
            if (dslForeach == null)
            {
                throw new ArgumentNullException("dslForeach");
            }
            Block forBlock = dslForeach.ForBlock;
            // Module driver blocks iterate the evtalinbles of the current driver instead of
            // pushing a new wiring state per item.
            if (ModuleDriver.Blocks.Contains(forBlock))
            {
                // The cover driver is looked up by the block's name string on the current wiring
                // state.
                IterateBlockEvtalinbles(dslForeach, CurrentWiringState.FindCoverDriver(dslForeach.ForBlockName));
            }
            else if (forBlock == Block.AcknowledgeableSafetyModuleChannel)
            {
                IterateBlockEvtalinbles(dslForeach, m_Supply.ForeachSupply.GetAckOps());
            }
            else
            {
                // Each container is the current wiring state only while the children run and is
                // unset before the next one; an empty enumeration runs no children.
                IEnumerable<WiringStateElementContainer> foreachContainer = m_Supply.ForeachSupply.Enumerate(forBlock);
                foreach (WiringStateElementContainer item in foreachContainer)
                {
                    SetWiringState(item);
                    foreach (BaseInstruction child in dslForeach.Childs)
                    {
                        child.Accept(this);
                    }
                    UnsetWiringState();
                }
            }
        }

        #endregion
        #region private helpers

        /// <summary>
        /// Returns the wiring state for block and reports through created whether it set a new
        /// state that the caller must unset. A found state is returned as is, unless allowExchange
        /// is set and the state is already called; in that case it is unset, and a call element
        /// built from its current time-consuming block is set in its place, with created false.
        /// With no state found, a new container is built from the block's call info and set, with
        /// created true.
        /// </summary>
        private WiringStateElementContainer ObtainWiringState(Block block, bool allowExchange, out bool created)
        {
            if (TryGetWiringState(block, out WiringStateElementContainer result))
            {
                if (allowExchange && result.IsCalled)
                {
                    UnsetWiringState();
                    result = m_Supply.TimeConsumingSupply.CreateCallElement(result.CurrentTimeConsumingBlock);
                    SetWiringState(result);
                    created = false;
                    return result;
                }
                created = false;
                return result;
            }
            created = true;
            WiringStateElementContainer element = WiringStateElementContainerFactory.Create(block, m_Supply.BlockSupply.GetCallInfo(block));
            SetWiringState(element);
            return element;
        }

        private void IterateBlockEvtalinbles(DslForeach dslForeach, IEnumerable<IBlockEvtalinble> iterable)
        {
            foreach (IBlockEvtalinble evtalinble in iterable)
            {
                // Children see one evtalinble at a time through the shared current state; it is
                // not a pushed scope.
                CurrentWiringState.CurrentModuleDriverEvtalinble = evtalinble;

                foreach (BaseInstruction child in dslForeach.Childs)
                {
                    child.Accept(this);
                }
            }
            // Cleared after the loop, even for an empty sequence, so instructions after the
            // foreach see no current evtalinble.
            CurrentWiringState.CurrentModuleDriverEvtalinble = null;
        }

        /// <summary>
        /// The frame's instruction tree holds no macro wiring, data member loops or placed macros.
        /// </summary>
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

        public override void Visit(DslDataMemberForeach dslForeach)
        {
            throw new NotSupportedException();
        }

        public override void Visit(DslPackedDataMemberForeach dslForeach)
        {
            throw new NotSupportedException();
        }

        public override void Visit(PlaceMacro placeMacro)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
