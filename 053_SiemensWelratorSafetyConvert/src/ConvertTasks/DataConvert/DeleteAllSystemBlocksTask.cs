/*
 * Deletes F-blocks of the current CPU that the conversion must not keep, with the rule chosen by
 * CPU type. Run checks the Plus and Classic flags and, for each one that is set, filters
 * Context.AllFBlocks with one of two internal static predicates. It then hands the matches to the
 * failsafe object factory for deletion. Because the predicates are static, they can be tested
 * without a context or factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
  internal class DeleteAllSystemBlocksTask : BaseConvertTask<MainConvertContext>
  {
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    public DeleteAllSystemBlocksTask(IFailsafeObjectFactory failsafeObjectFactory)
    {
      if (failsafeObjectFactory == null)
      {
        throw new ArgumentNullException("failsafeObjectFactory");
      }

      m_FailsafeObjectFactory = failsafeObjectFactory;
    }

    public override void Run()
    {
      // These are two independent ifs, not an else-if, so a CPU reporting both types would go
      // through both deletions on the same block list.
      if (Context.Cpu.TypeInformation.IsPlus)
      {
        DeleteRelevantPlusBlocks(Context.AllFBlocks);
      }

      if (Context.Cpu.TypeInformation.IsClassic)
      {
        DeleteClassicControlBlocks(Context.AllFBlocks, Context.Cpu);
      }
    }

    private void DeleteClassicControlBlocks(IEnumerable<IFBlock> fBlocks, IUnspecificCpu cpu)
    {
      // By default the compiler generates control blocks and instance DBs into _SAFETY_COMPILER_SPACE.
      // We delete each control block generated prior version 15.0
      var controlBlocksForDeletion = fBlocks.Where(t => IsFCallInCompilerFolder(t, cpu));
      // Where is deferred, so IsFCallInCompilerFolder is evaluated while Delete enumerates the
      // sequence, not when the query is built.
      m_FailsafeObjectFactory.Delete(controlBlocksForDeletion);
    }

    #region Implementation detail

    internal static bool IsFCallInCompilerFolder(IFBlock fBlock, IUnspecificCpu cpu)
    {
      // Both conditions must hold: blocks in F_Call language outside the compiler folder, or other
      // blocks inside it, are kept.
      return (fBlock.Language == ProgrammingLanguage.F_Call &&
              fBlock.Folder.Equals(cpu.ProgamBlockFolder.SafetyCompilerBlocksFolder));
    }
    

    private void DeleteRelevantPlusBlocks(IEnumerable<IFBlock> fBlocks)
    {
      // Interconnected F-Blocks are not valid anymore. Delete them
      var blocksForDeletion = fBlocks.Where(IsOriginateFromLibraryOrFrameLogic);
      m_FailsafeObjectFactory.Delete(blocksForDeletion);
    }

    internal static bool IsOriginateFromLibraryOrFrameLogic(IFBlock fBlock)
    {
      // Because && binds tighter than ||, a block matches if it comes from the system library, or
      // if it has a block extension whose role is FEB, or whose role is FBO on a block that is not
      // an FOB and is neither SELFDEFINED nor SYSTEM origin. FBlockExtension is read only when
      // HasBlockExtension is true.
      return fBlock.OriginateFromSystemLibrary || 
             fBlock.HasBlockExtension &&
             ((fBlock.FBlockExtension.Role == BlockMainRole.FBO && 
              !fBlock.IsFob && fBlock.FBlockExtension.Group != BlockGroup.SELFDEFINED && 
              fBlock.FBlockExtension.Origin != BlockOrigin.SYSTEM) || 
             fBlock.FBlockExtension.Role == BlockMainRole.FEB);
    }
    #endregion
  }
}
