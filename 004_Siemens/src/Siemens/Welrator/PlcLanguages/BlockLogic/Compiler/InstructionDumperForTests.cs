/*
 * Provides a dumper that does nothing: CreateDumper always returns null, and the only constructor
 * is private, so no instance can be made here. Callers still use the extension methods on that
 * null value, which works because extension methods are static calls that never dereference the
 * receiver. The DEBUG-conditional methods have empty bodies, and calls to them are removed
 * entirely from builds without DEBUG. IsDumpNeeded is not conditional and always returns false, so
 * any dump path it guards never runs.
 */
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;
using System.Diagnostics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    internal class InstructionDumperForTests
    {
        /// <summary>
        /// Returns null, so every extension call below receives a null receiver and must not
        /// dereference it.
        /// </summary>
        public static InstructionDumperForTests CreateDumper()
        {
            return null;
        }

        private InstructionDumperForTests()
        {
        }
    }


    internal static class InstructionDumperExtension
    {
        [Conditional("DEBUG")]
        public static void Init(this InstructionDumperForTests dumper, IDebugRequestOptimizer optimizer, IPlusStatementsGenerator plusStatementsGenerator, bool automaticalEnoGeneration, TypeClass blockTypeStructureType)
        {
        }

        /// <summary>
        /// Not marked Conditional because it returns a value, so the call stays in every build and
        /// always yields false.
        /// </summary>
        public static bool IsDumpNeeded(this InstructionDumperForTests dumper)
        {
            return false;
        }

        [Conditional("DEBUG")]
        public static void StoreInputStatementListLength(this InstructionDumperForTests dumper, IList<IPlusStatement> statements)
        {
        }

        [Conditional("DEBUG")]
        public static void StoreCompileValuesList(this InstructionDumperForTests dumper, IList<IReference> compileValues)
        {
        }

        [Conditional("DEBUG")]
        public static void DumpTheSymbols(this InstructionDumperForTests dumper, IList<IPlusStatement> statementList, bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IReference instance, IInstructionTemplates instructionTemplates, InstructionEnum instruction, IReference instructionReference, TypeOfCodeGeneration typeOfCodeGeneration)
        {
        }
    }
}
