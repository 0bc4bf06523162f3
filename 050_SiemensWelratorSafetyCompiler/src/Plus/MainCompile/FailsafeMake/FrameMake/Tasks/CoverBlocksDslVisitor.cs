/*
 * Turns a DSL instruction tree into call and wiring instructions for one target block, working
 * through the wiring supply and the call-block supply. A CallAndWire sets the base class's shared
 * wiring state for the length of its children, and a PlaceMacro sets CurrentMacro for its
 * children. The data-member foreach visits publish the members of each iteration under their
 * ScopeId, and the nested macro wire visits read them back. Those nested visits therefore need an
 * enclosing foreach with a matching ScopeId, and they pass a null macro when no PlaceMacro
 * encloses them. If, else and plain foreach instructions throw NotSupportedException.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.CommonServices.Library.Interfaces.Protocol.ErrorTable;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Compiler.Interfaces;
    using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.Extensions;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Utilities;

    /// <summary>
    /// Dsl visitor for covering wirings to blocks .
    /// </summary>
    internal class CoverBlocksDslVisitor : BaseDslVisitor
    {
        /// <summary>
        /// Creates and inserts call instructions; the constructor rejects null.
        /// </summary>
        private readonly ICallBlockSupply m_BlockSupply;

        /// <summary>
        /// Not null-checked; passed as the first argument of every
        /// WiringStateElementContainerFactory.Create call made for macro wirings.
        /// </summary>
        private readonly Block m_Block;

        /// <summary>
        /// Keyed by foreach ScopeId. Each entry holds the members of the current iteration, the
        /// zero-based pack index (always 0 for an unpacked foreach) and the type class of the
        /// filter in use. An entry exists only while that foreach's children are visited, and Add
        /// throws if the same ScopeId is already active.
        /// </summary>
        private readonly Dictionary<string, Tuple<IEnumerable<ICompileInterfaceMember>, uint, TypeClass>> m_TypeFilteredDataMemberForeachScoping = new Dictionary<string, Tuple<IEnumerable<ICompileInterfaceMember>, uint, TypeClass>>();

        /// <summary>
        /// Gets or sets the current macro.
        /// </summary>
        /// <value>The current macro.</value>
        protected IMacroInstruction CurrentMacro { get; set; }

        /// <summary>
        /// Gets the type filtered data member foreach scoping.
        /// </summary>
        /// <value>The type filtered data member foreach scoping.</value>
        protected Dictionary<string, Tuple<IEnumerable<ICompileInterfaceMember>, uint, TypeClass>> TypeFilteredDataMemberForeachScoping => m_TypeFilteredDataMemberForeachScoping;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoverBlocksDslVisitor"/> class.
        /// </summary>
        /// <param name="wiringSupply">The wiring supply.</param>
        /// <param name="blockSupply">The block supply.</param>
        /// <param name="block">The block.</param>
        /// <param name="dslModuleExtensions">Extensions for the dsl module for module7.</param>
        /// <exception cref="ArgumentNullException">if <paramref name="blockSupply"/> is null.</exception>
        public CoverBlocksDslVisitor(IWiringSupply wiringSupply, ICallBlockSupply blockSupply, Block block, IEnumerable<IDslExtension> dslModuleExtensions)
            : base(wiringSupply, dslModuleExtensions)
        {
            m_BlockSupply = blockSupply ?? throw new ArgumentNullException(nameof(blockSupply));
            m_Block = block;
        }

        /// <summary>
        /// Cleanup the type fitlered loops before visiting.
        /// </summary>
        /// <param name="root">The dsl instruction root.</param>
        protected override void OnVisitBeforeVisitChilds(DslInstructionRoot root)
        {
            // Clearing here makes every root start with no active scopes when the visitor is
            // reused.
            m_TypeFilteredDataMemberForeachScoping.Clear();
        }

        public override void Visit(MacroWireInForeachScope macroWireInForeachScope)
        {
            if (macroWireInForeachScope == null)
            {
                throw new ArgumentNullException(nameof(macroWireInForeachScope));
            }

            // Macro wirings build a fresh state from m_Block and the supply's block rather than
            // using the CallAndWire state.
            var wiringState = WiringStateElementContainerFactory.Create(m_Block, m_WiringSupply.Block);
            // The indexer throws KeyNotFoundException when no foreach with this ScopeId is
            // currently being visited.
            IEnumerable<ICompileInterfaceMember> sources = m_TypeFilteredDataMemberForeachScoping[macroWireInForeachScope.ScopeId].Item1;
            TypeClass sourceTypeClass = m_TypeFilteredDataMemberForeachScoping[macroWireInForeachScope.ScopeId].Item3;
            m_WiringSupply.PlaceValue(wiringState, CurrentMacro, macroWireInForeachScope, sources, sourceTypeClass);
        }

        public override void Visit(MacroWireToBlock macroWireToBlock)
        {
            if (macroWireToBlock == null)
            {
                throw new ArgumentNullException(nameof(macroWireToBlock));
            }

            var wiringState = WiringStateElementContainerFactory.Create(m_Block, m_WiringSupply.Block);
            m_WiringSupply.PlaceValue(wiringState, CurrentMacro, macroWireToBlock);
        }

        public override void Visit(MacroContainerBasedIndexArrayWireToBlock macroWireToBlock)
        {
            if (macroWireToBlock == null)
            {
                throw new ArgumentNullException(nameof(macroWireToBlock));
            }

            var wiringState = WiringStateElementContainerFactory.Create(m_Block, m_WiringSupply.Block);
            // Item2 is the pack index, so the third pack of a packed foreach gives 2.
            IEnumerable<ICompileInterfaceMember> ciMembers = m_TypeFilteredDataMemberForeachScoping[macroWireToBlock.ScopeId].Item1;
            uint index = m_TypeFilteredDataMemberForeachScoping[macroWireToBlock.ScopeId].Item2;
            m_WiringSupply.PlaceValue(wiringState, CurrentMacro, macroWireToBlock, ciMembers, index);
        }

        public override void Visit(CallAndWire callAndWire)
        {
            if (callAndWire == null)
            {
                throw new ArgumentNullException(nameof(callAndWire));
            }

            // SetWiringState throws if a state is already active, so CallAndWire sections cannot
            // nest. The call instruction is ensured before the children run, so the Wire, WireFunc
            // and CallBlock children all work on it.
            WiringStateElementContainer wiringState = CreateWiringState(callAndWire.Block);
            SetWiringState(wiringState);
            m_BlockSupply.CreateCallInstructionIfNeeded(CurrentWiringState);
            try
            {
                foreach (BaseInstruction child in callAndWire.Childs)
                {
                    child.Accept(this);
                }
            }
            finally
            {
                // Unsetting in finally matters: a state left set after a child throws would make
                // the next CallAndWire fail in SetWiringState.
                UnsetWiringState();
            }
        }

        private WiringStateElementContainer CreateWiringState(Block block)
        {
            // Maps each DB variant to its base block, for example Connect_ErrorDB to
            // Connect_Error; any other block is returned unchanged.
            Block GetActualBlock(Block blockVar)
            {
                switch (blockVar)
                {
                    case Block.Connect_ErrorDB:
                        return Block.Connect_Error;
                    case Block.Connect_StopDB:
                        return Block.Connect_Stop;
                    case Block.Connect_FailSafeOutputDB:
                        return Block.Connect_FailSafeOutput;
                    default:
                        return blockVar;
                }
            }

            Block actualBlock = GetActualBlock(block);
            // cir, the compile-interface root for the mapped block, is used both to look up the
            // call instruction in the coded tree and in the returned state.
            WiringStateElementContainerFactory.TryGetCompileInterfaceRootForMultiInstanceBlock(m_WiringSupply.Block.CompileInterface, actualBlock, out IContainedMembersBase<ICompileInterfaceMember> cir);
            ICallable callInstruction = m_WiringSupply.Block.CodedTree.GetOrCreateEvtalinble<ICallable>((ICompileInterfaceMember)cir);
            return new WiringStateElementContainer(actualBlock, m_WiringSupply.Block, callInstruction, cir);
        }

        public override void Visit(CallBlock callBlock)
        {
            if (callBlock == null)
            {
                throw new ArgumentNullException(nameof(callBlock));
            }

            // Inside a CallAndWire the active state is reused. A standalone CallBlock gets a state
            // built from its own block, and that state is not made current.
            m_BlockSupply.InsertCall(CurrentWiringState ?? CreateWiringState(callBlock.Block));
        }

        public override void Visit(DslDataMemberForeach dslDataMemberForeach)
        {
            if (dslDataMemberForeach == null)
            {
                throw new ArgumentNullException(nameof(dslDataMemberForeach));
            }

            // Looks up the container named by DataMemberContainer in the supply block's compile
            // interface.
            ICompileInterfaceMember memberRoot = GetMemberRoot(dslDataMemberForeach);

            // Makes one pass per type filter. For example, the filters {A, B} visit every matching
            // A member and then every B member. With no filter, all children are visited once with
            // TypeClass.NONE.
            foreach (Tuple<Func<ICompileInterfaceMember, bool>, TypeClass> filters in GetFilterMemberFunc(dslDataMemberForeach))
            {
                IEnumerable<ICompileInterfaceMember> compileInterfaces = memberRoot.Children.Where(filters.Item1);

                foreach (ICompileInterfaceMember compileInterface in compileInterfaces)
                {
                    try
                    {
                        // In an unpacked foreach, each iteration's scope holds exactly one member
                        // with index 0.
                        var t = new Tuple<IEnumerable<ICompileInterfaceMember>, uint, TypeClass>(new List<ICompileInterfaceMember> { compileInterface }, 0, filters.Item2);
                        m_TypeFilteredDataMemberForeachScoping.Add(dslDataMemberForeach.ScopeId, t);
                        foreach (BaseInstruction child in dslDataMemberForeach.Childs)
                        {
                            child.Accept(this);
                        }
                    }
                    finally
                    {
                        // Removing the entry in finally lets the next iteration's Add succeed,
                        // even after a child has thrown.
                        m_TypeFilteredDataMemberForeachScoping.Remove(dslDataMemberForeach.ScopeId);
                    }
                }
            }
        }

        public override void Visit(DslPackedDataMemberForeach dslPackedDataMemberForeach)
        {
            if (dslPackedDataMemberForeach == null)
            {
                throw new ArgumentNullException(nameof(dslPackedDataMemberForeach));
            }

            // GetMemberRoot also accepts the packed foreach, which is passed as a
            // DslDataMemberForeach.
            ICompileInterfaceMember memberRoot = GetMemberRoot(dslPackedDataMemberForeach);

            foreach (Tuple<Func<ICompileInterfaceMember, bool>, TypeClass> filters in GetFilterMemberFunc(dslPackedDataMemberForeach))
            {
                IEnumerable<ICompileInterfaceMember> compileInterfaces = memberRoot.Children.Where(filters.Item1);

                // The pack index restarts at 0 for each type filter.
                uint i = 0;

                // SplitList groups the filtered children using Pack as an int, and each group
                // becomes one iteration.
                foreach (IEnumerable<ICompileInterfaceMember> compileInterface in compileInterfaces.SplitList(Convert.ToInt32(dslPackedDataMemberForeach.Pack)))
                {
                    try
                    {
                        // ToList fixes the group's members in the scope. Because i++ is a
                        // post-increment, the first group gets index 0, the next 1, and so on.
                        var t = new Tuple<IEnumerable<ICompileInterfaceMember>, uint, TypeClass>(compileInterface.ToList(), i++, filters.Item2);
                        m_TypeFilteredDataMemberForeachScoping.Add(dslPackedDataMemberForeach.ScopeId, t);
                        foreach (BaseInstruction child in dslPackedDataMemberForeach.Childs)
                        {
                            child.Accept(this);
                        }
                    }
                    finally
                    {
                        m_TypeFilteredDataMemberForeachScoping.Remove(dslPackedDataMemberForeach.ScopeId);
                    }
                }
            }
        }

        public override void Visit(PlaceMacro placeMacro)
        {
            if (placeMacro == null)
            {
                throw new ArgumentNullException(nameof(placeMacro));
            }

            // The macro is built from the lookup id and the source and destination types. The
            // macro wire visits pass it to PlaceValue.
            CurrentMacro = m_WiringSupply.CreateMacroInstruction(placeMacro.MacroLookupId, placeMacro.SrcType, placeMacro.DestType);
            try
            {
                foreach (BaseInstruction child in placeMacro.Childs)
                {
                    child.Accept(this);
                }
            }
            finally
            {
                // Reset in finally so that macro wirings after this PlaceMacro don't reuse its
                // macro.
                CurrentMacro = null;
            }
        }

        /// <summary>
        /// Returns the compile-interface child whose name is the foreach's DataMemberContainer.
        /// </summary>
        private ICompileInterfaceMember GetMemberRoot(DslDataMemberForeach dslForeach)
        {
            ICompileInterface compileInterface = m_WiringSupply.Block.CompileInterface;
            return compileInterface.GetChildByName(dslForeach.DataMemberContainer);
        }

        /// <summary>
        /// This visitor handles no conditionals or plain foreach loops.
        /// </summary>
        public override void Visit(DslIf dslIf)
        {
            throw new NotSupportedException();
        }

        public override void Visit(DslElse dslElse)
        {
            throw new NotSupportedException();
        }

        public override void Visit(DslForeach dslForeach)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<Tuple<Func<ICompileInterfaceMember, bool>, TypeClass>> GetFilterMemberFunc(DslDataMemberForeach dslForeach)
        {
            // If any entry is not NONE, every entry becomes its own filter. An empty or all-NONE
            // list falls to the else branch and yields a single match-all filter.
            if (dslForeach.OfTypeFilter.Any(t => t != TypeClass.NONE))
            {
                foreach (TypeClass typeClass in dslForeach.OfTypeFilter)
                {
                    // Each lambda captures its own typeClass, because foreach variables are per
                    // iteration, so each filter compares against its own type class. Where applies
                    // the filter lazily, when the caller enumerates the members.
                    yield return new Tuple<Func<ICompileInterfaceMember, bool>, TypeClass>((cim) => cim.TypeData.OperandType == typeClass, typeClass);
                }
            }
            else
            {
                yield return new Tuple<Func<ICompileInterfaceMember, bool>, TypeClass>((cim) => true, TypeClass.NONE);
            }
        }
    }
}
