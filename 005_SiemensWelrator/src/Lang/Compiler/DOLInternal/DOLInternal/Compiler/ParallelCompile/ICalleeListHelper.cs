/*
 * Declares one operation that turns a code block's callee list into a list of CalleeListEntry
 * items.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Compiler.DOLInternal.DOLInternal.Compiler.ParallelCompile
{
    internal interface ICalleeListHelper
    {
        IList<CalleeListEntry> DisassembleCalleeList(IPlusCodeBlock block);
    }
}
