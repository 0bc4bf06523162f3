using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard
{
    /// <summary>
    /// Provides the desired UMAC mode.
    /// </summary>
    internal class SecurityWizardUmacModeProvider : IUmacModeProvider
    {
        #region Instance members

        private readonly IAccessControlConfigurationDataAccess m_AccessControlUmacDataAccess;

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityWizardUmacModeProvider"/> class.
        /// </summary>
        /// <param name="accessControlConfigurationDataAccess">Access control cofiguration data.</param>
        internal SecurityWizardUmacModeProvider(IAccessControlConfigurationDataAccess accessControlConfigurationDataAccess)
        {
            m_AccessControlUmacDataAccess = accessControlConfigurationDataAccess;
        }
        #endregion

        #region IUmacModeProvider Members

        /// <inheritdoc/>
        UmacMode IUmacModeProvider.UmacMode
        {
            get
            {                
                // AccessControlAtRuntime is compared against these two values. 1 selects one of
                // the two access-control modes below, and 0 selects XML protection whatever the
                // legacy flag says.
                const int xddSecurity = 1; // The ACF in this project works for XDD. So take XDD value as true always.
                const int xmlProteciton = 0; // The ACF in this project works for XDD. So take XDD value as false always.
                var accessControlAtRunTime = m_AccessControlUmacDataAccess.AccessControlAtRuntime;
                var legacyAcfInRuntime = m_AccessControlUmacDataAccess.EnableLegacyAccessControlViaAccessLevel;

                // When runtime access control is 1, the legacy flag picks the mode: true gives
                // CpuCommSecurity, false gives FeatureAccessControl.
                if (accessControlAtRunTime == xddSecurity && legacyAcfInRuntime)
                {
                    // Legacy Access Control
                    return UmacMode.CpuCommSecurity;
                }
                if (accessControlAtRunTime == xddSecurity && !legacyAcfInRuntime)
                {
                    // XDD Access Control
                    return UmacMode.FeatureAccessControl;
                }
                // When runtime access control is 0, both values of the legacy flag give
                // XmlProtection.
                if (accessControlAtRunTime == xmlProteciton && !legacyAcfInRuntime
                    || accessControlAtRunTime == xmlProteciton && legacyAcfInRuntime)
                {                    
                    return UmacMode.XmlProtection;
                }
                
                // Any runtime value other than 0 or 1 gets -1 cast to UmacMode.
                return (UmacMode)(-1);
            }
            set
            {
                // Only XmlProtection and CpuCommSecurity write anything. XmlProtection changes a
                // single setting and leaves the other as it was.
                switch (value)
                {
                    case UmacMode.XmlProtection:
                        m_AccessControlUmacDataAccess.AccessControlAtRuntime = 0;
                        break;
                    case UmacMode.CpuCommSecurity:
                        m_AccessControlUmacDataAccess.AccessControlAtRuntime = 1;
                        m_AccessControlUmacDataAccess.EnableLegacyAccessControlViaAccessLevel = true;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
        }
}
