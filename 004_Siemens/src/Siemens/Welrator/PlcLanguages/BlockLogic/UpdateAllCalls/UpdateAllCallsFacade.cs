/*
 * Static entry points that reject a null block and then hand it to a new UpdateAllCallsForBlock.
 * UpdateForMake returns user messages, and UpdateAllCalls returns the RefIDs of changed compile
 * units.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls
{
  internal static class UpdateAllCallsFacade
  {
    public static bool UpdateForMake(ICodeBlock block, out IMessageCell[] messages)
    {
      if (block == null)
        throw new ArgumentNullException("block");
      return new UpdateAllCallsForBlock(block).UpdateAllCallsForMake(out messages);
    }

    public static bool UpdateAllCalls(ICodeBlock block, out IList<int> modifiedCompileUnit)
    {
      if (block == null)
        throw new ArgumentNullException("block");
      return new UpdateAllCallsForBlock(block).UpdateAllCalls(out modifiedCompileUnit);
    }
  }
}
