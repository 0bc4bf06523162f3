/*
 * Declares a callback with four hooks, and each returns the statements to emit for one step on a
 * result operand: indexing, access, copy-in and copy-out.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CopyObjects.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.NareOnboard.Virtual.Manager.TIA;
using Siemens.Welrator.Lang.OperatorInstructions.Core.Compiler.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.PLInternal.Arrays;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Processor.MemoryManager;
using Siemens.Welrator.Lang.Types.DOLInternal.Interfaces;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Interfaces;
using Siemens.Automation.FrameworkExtensions.Compatibility;
using Siemens.Welrator.PlcLanguages.Utilities.NullableExtensions;
using Siemens.Welrator.PlcLanguages.PLInternal.Arrays.Interfaces;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Callback to be referenced for generation of ProcessValue statements
    /// </summary>
    internal interface IPlusExpandCallback
    {
        /// <summary>
        /// Takes the result operand, the source operand and an outer operand; OnAccess takes the
        /// same first two without the outer one.
        /// </summary>
        IEnumerable<IPlusStatement> OnIndex(IOperand resultOperand, IOperand srcOperand, IOperand outerOperand);
        IEnumerable<IPlusStatement> OnAccess(IOperand resultOperand, IOperand srcOperand);
        /// <summary>
        /// The copy hooks get type information (runtime id, type class and bit size) instead of a
        /// source operand.
        /// </summary>
        IEnumerable<IPlusStatement> OnCopyIn(IOperand resultOperand, IPlusExpandOperandType type);
        /// <summary>
        /// Each hook returns an IEnumerable, which may be evaluated lazily, so enumerate it once
        /// and store the statements if they are needed again.
        /// </summary>
        IEnumerable<IPlusStatement> OnCopyOut(IOperand resultOperand, IPlusExpandOperandType type);
    }
}
