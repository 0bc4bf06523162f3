/*
 * Declares a two-step contract for symbols resolved at runtime. The first method builds a
 * standalone sequence of check statements from the pointer, result, destination and end-label
 * references. The second appends the failure handling into a list the caller already holds. The
 * checks and the error path can therefore be produced separately and joined by the caller.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.AwlGenTia.Logging;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Ast;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Ast.ElreVia;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.Passes;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.DebugInformation.DOLInternal;
using Siemens.Welrator.Lang.Framework.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.HalExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.HalExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Generates the checks on a symbol resolved at runtime (null pointer, signature, type and
    /// array length) and the statements that write an error code when a check fails.
    /// </summary>
    internal interface IResolvedSymbolErrorCheck
    {
        /// <summary>
        /// Returns a new statement list instead of filling one passed in. The caller decides where
        /// to splice it. The end label is supplied by the caller, not created here.
        /// </summary>
        IList<IInstructionCompilerStatement> GenerateStatementsForErrorCheck(IReference pointerToDestination,
            IReference resultReference, IReference destinationReference, IReference labelEnd, ResolvedSymbolData resolvedSymbolData);

        /// <summary>
        /// Appends to the given list in place. The resolved symbol may be omitted, defaulting to
        /// null. The setConditionFlag argument controls whether a condition flag is set besides
        /// writing the error code.
        /// </summary>
        void GenerateInstructionsOnError(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference result, ErrorCode errorNumberToWrite,
            bool setConditionFlag, ResolvedSymbolData resolvedSymbol = null);
    }
}
