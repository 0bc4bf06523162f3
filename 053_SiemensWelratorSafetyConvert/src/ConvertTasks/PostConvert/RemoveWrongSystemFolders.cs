/*
 * Repairs the system-block folders of an F-CPU after conversion. Run counts the folders typed as
 * F-program system blocks and calls the folder repair service only when there is more than one.
 */
using System.Linq;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.Common.SystemFolderRepair;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  internal class RemoveWrongSystemFolders : BaseConvertTask<MainConvertContext>
  {
    private readonly IFolderRepair m_FolderRepair;

    public RemoveWrongSystemFolders(IFolderRepair folderRepair)
    {
      m_FolderRepair = folderRepair;
    }

    public override void Run()
    {
      if (Context.IsFCpu && GetNumberOfSystemBlocksFolders(Context.FCpu) > 1)
      {
        m_FolderRepair.CorrectSystemFolderForAllCodedBlocks(Context.FCpu);
      }
    }

    /// <summary>
    /// FoldersDeep counts nested folders at any depth, not just direct children; a count of 0 or 1
    /// leaves the CPU untouched.
    /// </summary>
    private int GetNumberOfSystemBlocksFolders(IFCpu fCpu)
    {
      return fCpu.ProgamBlockFolder.FoldersDeep.Count(t => t.IsOfType(FailsafeProgramFolderType.FprogramSystemBlocks));
    }
  }
}
