/*
 * Upgrades the package container of an F-CPU during conversion. The release management service is
 * required at construction, and Run hands it the context's F-CPU, doing nothing when the context
 * holds none.
 */
using System;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  internal class UpgradePackageContainerConvertTask : BaseConvertTask<MainConvertContext>
  {
    private readonly IFailsafeReleaseManagementService m_ReleaseManagementService;

    #region Construction

    public UpgradePackageContainerConvertTask(IFailsafeReleaseManagementService releaseManagementService)
    {
      // A null service fails here with ArgumentNullException, so Run never needs to check it.
      if (releaseManagementService == null)
        throw new ArgumentNullException("releaseManagementService");

      m_ReleaseManagementService = releaseManagementService;
    }

    #endregion // Construction

    #region Implementation of SourceUpdateTask

    public override void Run()
    {
      if (Context.IsFCpu)
        m_ReleaseManagementService.UpgradePackageContainer(Context.FCpu);
    }

    #endregion // Implementation of SourceUpdateTask
  }
}
