/*
 * Restores links from library code blocks to their global context correction data blocks, using
 * relations stored earlier. For a Plus F-CPU, Run caches the F-blocks with a block extension of
 * library origin. For each stored relation of this CPU it then finds the cached block by name,
 * checks its number and assigns the stored data block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  internal class UpdateGctxBlockLinks : BaseConvertTask<MainConvertContext>
  {
    private readonly IList<LibBlockGctxRelation> m_GctxRelationStorage;
    /// <summary>
    /// Set by Run before DoUpdateGctxBlockLinks reads it; ToArray fixes the set so the filter is
    /// not evaluated again for each relation.
    /// </summary>
    private IEnumerable<IFBlock> m_CachedCodedLibBlocksOfPlc;

    public UpdateGctxBlockLinks(IList<LibBlockGctxRelation> gctxRelationStorage)
    {
      m_GctxRelationStorage = gctxRelationStorage;
    }

    public override void Run()
    {
      if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
      {
        m_CachedCodedLibBlocksOfPlc =
          Context.FCpu.FailsafeProgram.GetAllFBlocks().Where(t => t.HasBlockExtension && t.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Library)
            .ToArray();

        DoUpdateGctxBlockLinks();
      }
    }

    private void DoUpdateGctxBlockLinks()
    {
      foreach (var gctxAndPlcRelation in m_GctxRelationStorage.Where(t => t.FailsafeCpu == Context.FCpu))
      {
        // Single throws when no cached library block or more than one has the relation's name, and
        // the cast throws when the block is not a code block.
        var codeBlock = (IFCodeBlock) m_CachedCodedLibBlocksOfPlc.Single(
          t => t.Name == gctxAndPlcRelation.CodeBlockName);

        // A block with the right name but another number stops the task instead of linking the
        // wrong block.
        if (codeBlock.BlockNumber != gctxAndPlcRelation.CodeBlockNumber)
          throw new InvalidOperationException(
            "Code block does not match block number for DoUpdateGctxBlockLinks.");

        RestoreLibBlockGctxBlockLinks(codeBlock, gctxAndPlcRelation.GctxDataBlock);
      }
    }

    private void RestoreLibBlockGctxBlockLinks(IFCodeBlock codeBlock, IFDataBlock gctxBlock)
    {
      codeBlock.GlobalContextCorrectionBlock = gctxBlock;
    }
  }
}
