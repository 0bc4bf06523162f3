/*
 * Routes the ICalleeListHelper callee-list request to AddInfoManager.DisassembleCalleeList,
 * passing the block through and returning that list unchanged.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Compiler.DOLInternal.DOLInternal.Compiler.ParallelCompile;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Compiler.DOL.BlockLogic._BusinessLogic._BlockCompiler.ParallelCompile
{
  public class CalleeListHelper : ICalleeListHelper
  {
    public IList<CalleeListEntry> DisassembleCalleeList(IPlusCodeBlock block)
    {
      return AddInfoManager.DisassembleCalleeList(block);
    }
  }
}
