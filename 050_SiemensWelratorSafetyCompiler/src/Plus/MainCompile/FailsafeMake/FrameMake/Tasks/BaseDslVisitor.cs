namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Compiler.Interfaces;
    using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

    /// <summary>
    /// Base for the DSL visitors: owns the map from DslFunc to wiring handlers and at most one
    /// current wiring state at a time.
    /// </summary>
    internal abstract class BaseDslVisitor : IDslVisitor
    {
        protected readonly IWiringSupply m_WiringSupply;

        protected WiringStateElementContainer CurrentWiringState => m_CurrentWiringState;

        protected WiringStateElementContainer m_CurrentWiringState;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseDslVisitor"/> class.
        /// </summary>
        /// <param name="wiringSupply">The wiring supply.</param>
        /// <param name="dslModuleExtensions">The dsl module extensions.</param>
        protected BaseDslVisitor(IWiringSupply wiringSupply, IEnumerable<IDslExtension> dslModuleExtensions)
        {
            m_WiringSupply = wiringSupply;
            // Several DslFunc keys share one handler, e.g. both complementary funcs use
            // FromOneQualifierConverter and the PAD funcs reuse the multi handlers.
            DomainSpecificFuntions = new Dictionary<DslFunc, Action<WiringStateElementContainer, WireFunc>>
            {
               {DslFunc.ComplementaryFromOtherComplementaryFunc, (w, f) => m_WiringSupply.FromOneQualifierConverter(w, f)},
               {DslFunc.FromComplementaryFunc, (w, f) => m_WiringSupply.FromOneQualifierConverter(w, f)},
               {DslFunc.FromMultiFunc, (w, f) => m_WiringSupply.FromMulti(w, f)},
               {DslFunc.FromMultiXPFunc, (w, f) => m_WiringSupply.FromMultiXP(w, f)},
               {DslFunc.FromPADFunc, (w, f) => m_WiringSupply.FromMulti(w, f)},
               {DslFunc.FromPADXPFunc, (w, f) => m_WiringSupply.FromMultiXP(w, f)},
               {DslFunc.FromProcessImage, (w, f) => m_WiringSupply.FromProcessImageQualifier(w, f)},
               {DslFunc.FromProcessImageValue, (w, f) => m_WiringSupply.FromProcessImageValue(w, f)},
               {DslFunc.FromTwoDWordsToOneLWord, (w, f) => m_WiringSupply.FromTwoDWordsToOneLWord(w, f)},
            };
            // Dictionary.Add throws if an extension supplies a DslFunc that is already mapped, so
            // extensions can only add new functions, never replace built-in ones.
            foreach (var funcHandler in dslModuleExtensions.SelectMany(x => x.GetDslFuncHandlers(m_WiringSupply)))
            {
                DomainSpecificFuntions.Add(funcHandler.Key, funcHandler.Value);
            }
        }

        public abstract void Visit(MacroWireInForeachScope macroWireInForeachScope);

        public abstract void Visit(MacroWireToBlock macroWireToBlock);

        public abstract void Visit(MacroContainerBasedIndexArrayWireToBlock macroContainerBasedIndexArrayWireToBlock);

        public abstract void Visit(CallAndWire callAndWire);

        public abstract void Visit(CallBlock callBlock);

        public abstract void Visit(DslIf dslIf);

        public abstract void Visit(DslElse dslElse);

        public abstract void Visit(DslForeach dslForeach);

        public abstract void Visit(DslDataMemberForeach dslForeach);

        public abstract void Visit(DslPackedDataMemberForeach dslPackedDataMemberForeach);

        public abstract void Visit(PlaceMacro placeMacro);

        protected IDictionary<DslFunc, Action<WiringStateElementContainer, WireFunc>> DomainSpecificFuntions { get; }

        /// <summary>
        /// Called before the childs of a root are isited
        /// </summary>
        /// <param name="root">The dsl instruction root.</param>
        protected virtual void OnVisitBeforeVisitChilds(DslInstructionRoot root)
        {
            // Does nothing in general, should be overriden if neccessary
        }

        public void Visit(DslInstructionRoot root)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }

            // The hook runs before any child, so subclasses can reset per-root state before it is
            // used.
            OnVisitBeforeVisitChilds(root);

            foreach (BaseInstruction child in root.Childs)
            {
                child.Accept(this);
            }
        }

        public void Visit(Wire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException(nameof(wire));
            }

            // CurrentWiringState may be null here if no call scope is open; the value is passed
            // through unchecked.
            m_WiringSupply.Wire(CurrentWiringState, wire);
        }

        public void Visit(WireFunc wireFunc)
        {
            if (wireFunc == null)
            {
                throw new ArgumentNullException(nameof(wireFunc));
            }

            DslFunc parsed = wireFunc.Func;
            // A WireFunc whose DslFunc has no handler is ignored without error.
            if (DomainSpecificFuntions.Keys.Contains(parsed))
            {
                DomainSpecificFuntions[parsed](CurrentWiringState, wireFunc);
            }
        }

        /// <summary>
        /// Tries the get the wiring state.
        /// </summary>
        /// <param name="block">The block of interest.</param>
        /// <param name="wiringState">State of the wiring for <paramref name="block"/> if exist.</param>
        /// <returns>True if the state exit; otherwise false.</returns>
        protected bool TryGetWiringState(Block block, out WiringStateElementContainer wiringState)
        {
            // A state only counts if it belongs to the requested block; a state for another block
            // yields false.
            if (m_CurrentWiringState != null && m_CurrentWiringState.Block.Equals(block))
            {
                wiringState = m_CurrentWiringState;
            }
            else
            {
                wiringState = null;
            }

            return wiringState != null;
        }

        /// <summary>
        /// Sets the wiring state.
        /// </summary>
        /// <param name="wiringState">State of the wiring.</param>
        /// <exception cref="System.InvalidCastException">
        /// If a wiring state is attempted to be set if there is still a running wiring state.
        /// </exception>
        protected void SetWiringState(WiringStateElementContainer wiringState)
        {
            // Only one wiring state may be active; nesting would overwrite the outer state, so a
            // second set throws until UnsetWiringState clears it.
            if (m_CurrentWiringState != null)
            {
                throw new InvalidCastException("Setting the wiring state is not allowed.");
            }

            m_CurrentWiringState = wiringState;
        }

        /// <summary>
        /// Unsets the wiring state.
        /// This method has to be called if <see cref="SetWiringState(WiringStateElementContainer)"/> is called.
        /// </summary>
        protected void UnsetWiringState()
        {
            // Callers pair this with SetWiringState in a finally block so an exception in a child
            // does not leave a stale state that blocks the next set.
            m_CurrentWiringState = null;
        }
    }
}
