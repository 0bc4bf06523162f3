/*
 * Holds one block's interface compile outcome; equality and hashing use only the block id and
 * ignore the success flag, so sets of results keep one entry per block.
 */
using System;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
   internal class InterfaceCompileResult
   {
      public InterfaceCompileResult(IBlockInfo blockInfo, bool successfulCompile)
      {
         // Null is rejected here so that Equals and GetHashCode can dereference BlockInfo without
         // checks.
         BlockInfo = blockInfo ?? throw new ArgumentNullException(nameof(blockInfo));
         SuccessfulCompile = successfulCompile;
      }

      public bool SuccessfulCompile { get; }

      public IBlockInfo BlockInfo { get; }

      public override bool Equals(object obj)
      {
         if (this == obj)
         {
            return true;
         }
         var other = obj as InterfaceCompileResult;
         // Two results for the same block id are equal even if one succeeded and the other failed.
         return other != null &&
                BlockInfo.Id.Equals(other.BlockInfo.Id);
      }

      public override int GetHashCode()
      {
         return BlockInfo.Id.GetHashCode();
      }
   }
}
