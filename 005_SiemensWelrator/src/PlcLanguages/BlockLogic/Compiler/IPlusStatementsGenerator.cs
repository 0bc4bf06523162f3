/*
 * Turns a list of instruction compiler statements into plus statements for one compile unit.
 * Callers create each statement for a PlusOperator through CreateInstructionCompilerStatement,
 * then pass the list to GeneratePlusStatements together with pending debug references and an
 * element id. Pending debug requests can also be appended to an existing statement list.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler {
    using System;
    using System.Collections.Generic;
    using DebugInfo = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
    using MCplus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using PLCompiler = Siemens.Welrator.PlcLanguages.Compiler;
    using PlusDebugInfo = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
    using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;

    public interface IPlusStatementsGenerator : PLCompiler.IPlusStatementsGeneratorBase {
        ICompileUnit CompileUnit { get; }

        IInstructionCompilerStatement CreateInstructionCompilerStatement(MCplus.PlusOperator operation);

        List<IPlusStatement> GeneratePlusStatements(
            IList<IInstructionCompilerStatement> instructionCompilerStatements,
            IList<IReference> pendingDebugRequests,
            int elementId);

        void AppendPendingDebugRequests(
            IList<IPlusStatement> plusStatements,
            IList<IReference> pendingDebugRequests);

        /// <summary>
        /// Debug requests are keyed by int; the provider receives a debug value and a NodeDebugInfo
        /// and returns the debug value to use.
        /// </summary>
        void IntegrateDebugRequests(
            Dictionary<int, List<NodeDebugInfo>> debugRequests,
            Func<PlusDebugInfo.IDebugValue, NodeDebugInfo, PlusDebugInfo.IDebugValue> debugValueProvider);
    }
}
