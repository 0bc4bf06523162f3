/*
 * Classic offline check used before download that adds a project compatibility test. A project
 * whose compatibility major version is below 12 is reported Outdated; otherwise the base classic
 * additional checks run.
 */
using System;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    internal class OfflineClassicBeforeDownloadModeCheck : OfflineClassicCheck
    {
        private const int CompatibilityMajorVersion = 12;
        private readonly IReleaseManagementService m_ReleaseManagementService;

        public OfflineClassicBeforeDownloadModeCheck(ICpuBase cpu, IReleaseManagementService releaseManagementService, IFailsafeSignatureService signatureService)
            : base(cpu, signatureService)
        {
            if (releaseManagementService is null)
                throw new ArgumentNullException(nameof(releaseManagementService));

            m_ReleaseManagementService = releaseManagementService;
        }

        protected override void AdditionalChecks()
        {
            // For example, major version 11 gives Outdated and skips base.AdditionalChecks, while
            // 12 or higher falls through. Because AdditionalChecks runs last, this overrides any
            // state set by the password and program checks.
            if (m_ReleaseManagementService.ProjectCompatibilityVersion.Major < CompatibilityMajorVersion)
            {
                ConsistencyStateInternal = FailsafeConsistencyState.Outdated;
                return;
            }

            base.AdditionalChecks();
        }
    }
}
