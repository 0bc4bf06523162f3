using System;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{
  /// <summary>
  /// The services the library access of one PLC works with: the PLC, the library service, the
  /// locater of the PLC's working context, and what follows from the PLC (its capabilities and the
  /// PLC family the system library files it under).
  /// </summary>
  internal sealed class PlcLibServiceProvider
  {
    public PlcLibServiceProvider(VELVOTROInfo plc, VELVOTROLibraryServiceInternal libService, DlcLocater dlcLocater)
    {
      PLC = plc ?? throw new ArgumentNullException(nameof(plc));
      LibService = libService ?? throw new ArgumentNullException(nameof(libService));
      DlcLocater = dlcLocater;
    }

    public VELVOTROInfo PLC { get; }

    public VELVOTROLibraryServiceInternal LibService { get; }

    public DlcLocater DlcLocater { get; }

    public IMDDService MDD => PLC.MDD;

    /// <summary>The family of the PLC as the system library names it (e.g. "S71200").</summary>
    public string LibraryPLCFamily => LCSDefines.GetLibraryPLCFamily(PLC.ControllerTarget);
  }
}
