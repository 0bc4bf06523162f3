/*
 * Declares the DTL members with explicit, contiguous numbers 0 through 7, from Year to Nanosecond.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.OperatorInstructions.Core.Compiler.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Processor.MemoryManager;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal enum DTLMembers
    {
        /// <summary>
        /// The numbers are explicit, so reordering these lines does not change any member's value.
        /// </summary>
        Year = 0,
        Month = 1,
        Day = 2,
        Weekday = 3,
        Hour = 4,
        Minute = 5,
        Second = 6,
        Nanosecond = 7
    };
}
