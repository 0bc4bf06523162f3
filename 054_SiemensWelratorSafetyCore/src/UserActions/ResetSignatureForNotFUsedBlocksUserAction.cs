/*
 * Sets the functional signature to zero for every plain block that is not used in the F program,
 * and only on plus CPUs; on other CPUs Do changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.FLX;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.UserAction;

namespace Siemens.Welrator.Safety.Core.UserActions
{
  sealed class ResetSignatureForNotFUsedBlocksUserAction : IUserAction
  {
    private readonly IFCpu m_FCpu;

    private bool IsActionToExecute
    {
      get { return m_FCpu.TypeInformation.IsPlus; }
    }

    private IEnumerable<IFBlock> AllFBlocks
    {
      // Copied into a list, so all blocks are collected before any signature changes.
      get { return m_FCpu.ProgamBlockFolder.BlocksDeep.OfType<IFBlock>().ToList(); }
    }

    public ResetSignatureForNotFUsedBlocksUserAction(IFCpu fCpu)
    {
      m_FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
    }

    public void Do()
    {
      if (IsActionToExecute)
      {
        foreach (var fb in AllFBlocks)
        {
          if (IsPlainBlock(fb) && !fb.UsedInFProgram)
          {
            ResetSignatures(fb);
          }
        }
      }
    }

    void ResetSignatures(IFBlock fBlock)
    {
      var supplement = fBlock.GetSupplement<IBlockSignatureSupplement>();
      supplement.FunctionalSignature.Value = 0;
    }

    bool IsPlainBlock(IFBlock fBlock)
    {
      // HasBlockExtension is checked first, so FBlockExtension is read only when the block has
      // one.
      return fBlock.HasBlockExtension && (fBlock.FBlockExtension.Role == BlockMainRole.Plain);
    }
  }
}
