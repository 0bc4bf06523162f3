using System;
using Siemens.Welrator.Safety.Interface.FDriver;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
  /// <summary>
  /// This convert task validates the driver instance data block names (IDB) and the module instance data block names
  /// (MIDB).
  /// Once validated, the instance data block names are corrected if they don`t match the naming scheme.
  /// </summary>
  internal class CheckAndRepairDriverIDBNamesTask : BaseConvertTask<MainConvertContext>
  {
    private readonly IFDriverService m_FDriverService;

    public CheckAndRepairDriverIDBNamesTask(IFDriverService fDriverService)
    {
      m_FDriverService = fDriverService ?? throw new ArgumentNullException(nameof(fDriverService));
    }

    /// <inheritdoc />
    public override void Run()
    {
      if (Context.IsFCpu)
      {
        CheckAndRepairDriverIDBNamesTaskFor(Context.FCpu);
      }
    }

    /// <summary>
    /// Only modules whose driver concept reports a user relevant instance have their instance data
    /// block name repaired; others are left as they are.
    /// </summary>
    private void CheckAndRepairDriverIDBNamesTaskFor(Interface.FOM.IFCpu fCpu)
    {
      if (fCpu == null)
      {
        throw new ArgumentNullException("fCpu");
      }

      foreach (Interface.FOM.IFModule fModule in fCpu.FModules)
      {
        if (fModule.GetDriverConceptModule<Interface.FOM.Supplements.DriverConcepts.IDriverConceptModule>()
                   .HasUserRelevantInstance)
        {
          m_FDriverService.RepairPeripheryInstanceDataBlockName(fCpu, fModule);
        }
      }
    }
  }
}
