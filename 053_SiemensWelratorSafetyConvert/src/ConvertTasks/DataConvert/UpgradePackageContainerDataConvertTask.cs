/*
 * Upgrades the package container of an F-CPU through the release management service during
 * conversion; for non-F CPUs Run does nothing. A null service passed to the constructor throws
 * ArgumentNullException.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class UpgradePackageContainerDataConvertTask : BaseConvertTask<MainConvertContext>
    {
        private readonly IFailsafeReleaseManagementService m_ReleaseManagementService;

        public UpgradePackageContainerDataConvertTask(IFailsafeReleaseManagementService releaseManagementService)
        {
            if (releaseManagementService == null)
            {
                throw new ArgumentNullException("releaseManagementService");
            }
            m_ReleaseManagementService = releaseManagementService;
        }

        public override void Run()
        {
            if (Context.IsFCpu)
            {
                m_ReleaseManagementService.UpgradePackageContainer(Context.FCpu);
            }
        }
    }
}
