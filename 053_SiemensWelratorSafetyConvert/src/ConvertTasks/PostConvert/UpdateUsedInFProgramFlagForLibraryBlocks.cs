using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  /// <summary>
  /// Updates the UsedInFProgram flag for library blocks in the CPU, which are used in the F-Program.
  /// Library blocks, which are not used in the F-Program are detected by the RefChecker in the old
  /// version. This does not work anymore, so the flag is calculated instead.
  /// </summary>
  internal class UpdateUsedInFProgramFlagForLibraryBlocks : BaseConvertTask<MainConvertContext>
  {
    private readonly IDictionary<string, HashSet<string>> m_LibraryBlocksUsedInFProgram;

    public UpdateUsedInFProgramFlagForLibraryBlocks(IDictionary<string, HashSet<string>> libraryBlocksUsedInFProgram)
    {
      m_LibraryBlocksUsedInFProgram = libraryBlocksUsedInFProgram;
    }

    /// <summary>
    /// Marks library F-blocks whose names were recorded as used in the F-program of this PLC.
    /// </summary>
    public override void Run()
    {
      if (Context.IsFCpu)
      {
        var targetPlcName = Context.FCpu.Name;
        HashSet<string> libraryBlocksUsedInPlc;
        // Every F-CPU must have an entry, even an empty set. A PLC name that is missing aborts the
        // task.
        if (!m_LibraryBlocksUsedInFProgram.TryGetValue(targetPlcName, out libraryBlocksUsedInPlc))
        {
          throw new InvalidOperationException($"Unknown Target Plc {targetPlcName}.");
        }

        // Blocks without an extension are filtered out first, so FBlockExtension is only read when
        // it is present.
        var libraryBlocks = Context.FCpu.FailsafeProgram.GetAllFBlocks()
          .Where(t => t.HasBlockExtension && t.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Library);
        foreach (var libraryBlock in libraryBlocks)
        {
          // The flag is only ever set to true here. Blocks not in the set keep whatever value they
          // had before.
          if (libraryBlocksUsedInPlc.Contains(libraryBlock.BlockName))
            libraryBlock.UsedInFProgram = true;
        }
      }
    }
  }
}
