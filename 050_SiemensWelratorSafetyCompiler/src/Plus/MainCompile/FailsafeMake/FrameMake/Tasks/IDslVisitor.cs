/*
 * Declares one Visit overload per DSL instruction node type: the root, calls, if/else, the foreach
 * variants, wiring and macro placement. An IAccept node calls the overload that matches its own
 * static type.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    public interface IDslVisitor
    {
        /// <summary>
        /// Entry point for a whole parsed tree, the type that IDslInstructionParser returns.
        /// </summary>
        void Visit(DslInstructionRoot root);

        void Visit(CallAndWire callAndWire);

        void Visit(CallBlock callBlock);

        void Visit(DslIf dslIf);

        void Visit(DslElse dslElse);

        void Visit(DslForeach dslForeach);

        void Visit(DslDataMemberForeach dslForeach);

        void Visit(DslPackedDataMemberForeach dslPackedDataMemberForeach);

        void Visit(PlaceMacro placeMacro);

        void Visit(Wire wire);

        void Visit(WireFunc wireFunc);

        void Visit(MacroWireInForeachScope macroWireInForeachScope);

        void Visit(MacroWireToBlock macroWireToBlock);

        void Visit(MacroContainerBasedIndexArrayWireToBlock macroContainerBasedIndexArrayWireToBlock);
    }
}
