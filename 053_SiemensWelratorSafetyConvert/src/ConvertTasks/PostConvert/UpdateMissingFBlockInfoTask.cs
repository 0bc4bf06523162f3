using System.Linq;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  /// <summary>
  /// This class handles FBlocks created/compiled before V15.12, 
  /// that would prevent project upgrade because of unused failsafe info blockinfo-objects.
  /// </summary>
  internal class UpdateMissingFBlockInfoTask : BaseConvertTask<MainConvertContext>
  {
    /// <summary>
    /// Only a compiled F-program is checked, because uncompiled blocks are not expected to have
    /// block info yet.
    /// </summary>
    public override void Run()
    {
      if (Context.IsFCpu && Context.FCpu.FailsafeProgram.Compiled)
      {
        CheckUsedBlockFailsafeInfoAndAddIfMissing(Context.FCpu);
      }
    }

    private void CheckUsedBlockFailsafeInfoAndAddIfMissing(IFCpu fCpu)
    {
      var allBlocks = fCpu.GetAllBlocks();
      // ToList runs the block query a second time in the loop that follows.
      if (allBlocks.ToList().Count == 0)
      {
        return;
      }

      foreach (var fBlock in allBlocks)
      {
        // Only F-blocks that lack block info are updated. Non-F-blocks and blocks that already
        // have info are left unchanged.
        if (!fBlock.HasBlockInfo && fBlock is IFBlock)
          ((IFBlock) fBlock).CheckIfExistsCreateAndUpdateBlockInfoFromBlock();
      }
    }
  }
}
