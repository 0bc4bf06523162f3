/*
 * Writes a library change time into an F-CPU during conversion. For an F-CPU context, Run asks the
 * library version service for the last library version change time of the CPU's core object and
 * stores it as the CPU's last upgrade date and time; other contexts are left unchanged.
 */
using System;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  /// <summary>
  /// Updates the LastUpdateTimeStamp of Tria Library (eg. FKONFP) into the fcpu.
  /// </summary>
  internal class UpdateLastUpdatedTimeStamp : BaseConvertTask<MainConvertContext>
  {
    private readonly ILibraryVersionService m_LibraryVersionService;

    public UpdateLastUpdatedTimeStamp(ILibraryVersionService libraryVersionService)
    {
      if (libraryVersionService == null) throw new ArgumentNullException("libraryVersionService");

      m_LibraryVersionService = libraryVersionService;
    }

    public override void Run()
    {
      if (Context.IsFCpu)
      {
        Context.FCpu.LastUpgradeDateTime = m_LibraryVersionService.GetLastLibraryVersionChangeTime(Context.FCpu.ExtractEncapsulatedCoreObject());
      }
    }
  }
}
