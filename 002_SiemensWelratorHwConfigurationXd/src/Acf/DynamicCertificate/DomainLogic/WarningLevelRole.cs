using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// The certificate warning level of a CPU common module: the remaining certificate life (in percent) below
    /// which the CPU reports a diagnostic event, kept in the attribute "CertificateWarningLevel", and whether the
    /// event is reported at all ("EnableCertificateWarningLevel"). Read and written on every access.
    /// </summary>
    internal class WarningLevelRole : IWarningLevelRole
    {
        /// <summary>The range a configured remaining certificate life (percent) may take.</summary>
        internal const uint MinimumWarningLevel = 1;
        internal const uint MaximumWarningLevel = 100;

        private const string c_CertificateWarningLevel = "CertificateWarningLevel";
        private const string c_EnableCertificateWarningLevel = "EnableCertificateWarningLevel";
        private readonly IConfigObject m_CpuCommonModule;

        internal WarningLevelRole(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public uint CertificateWarningLevel
        {
            get { return m_CpuCommonModule.AttributeAccess.GetAnyAttribute<uint>(c_CertificateWarningLevel, new AttributeAccessCode(), 0); }
            set { m_CpuCommonModule.AttributeAccess.SetAnyAttribute(c_CertificateWarningLevel, value); }
        }

        public bool EnableCertificateWarningLevel
        {
            get { return m_CpuCommonModule.AttributeAccess.GetAnyAttribute<bool>(c_EnableCertificateWarningLevel, new AttributeAccessCode(), false); }
            set { m_CpuCommonModule.AttributeAccess.SetAnyAttribute(c_EnableCertificateWarningLevel, value); }
        }

        /// <summary>
        /// Consistent while the warning is off, or while its level lies in 1..100 percent.
        /// </summary>
        public bool RemainingCertificateLifeConsistencyCheck()
        {
            if (!EnableCertificateWarningLevel)
            {
                return true;
            }
            uint level = CertificateWarningLevel;
            return level >= MinimumWarningLevel && level <= MaximumWarningLevel;
        }
    }
}
