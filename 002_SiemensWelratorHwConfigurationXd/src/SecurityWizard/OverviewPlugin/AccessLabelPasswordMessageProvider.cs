/*
 * Turns the legacy access-control password settings into status texts for an access label. Each of
 * the four getters checks one password adapter of the injected view model. It returns a localized
 * message naming that password kind when a password is set, or an empty string when none is. No
 * getter depends on another, so they may be called in any order.
 */
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.OverviewPlugin
{
    /// <summary>
    /// Provides the Access Label message contents for different passwords.
    /// </summary>
    internal class AccessLabelPasswordMessageProvider : IAccessLabelPasswordMessageProvider
    {
        /// <summary>
        /// Source of the four password adapters; each getter reads the adapter's value at call
        /// time, so results follow whatever the view model currently holds.
        /// </summary>
        private readonly ILegacyAccessControlViewModel m_LegacyProtectionPasswordViewModel;
        /// <summary>
        /// Shared result field that every getter overwrites; it holds only the text last returned.
        /// </summary>
        private string m_AccessPassword;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessLabelPasswordMessageProvider"/> class.
        /// </summary>
        /// <param name="legacyProtectionPasswordViewModel">The legacy protection password view model.</param>
        public AccessLabelPasswordMessageProvider(ILegacyAccessControlViewModel legacyProtectionPasswordViewModel)
        {
            m_LegacyProtectionPasswordViewModel = legacyProtectionPasswordViewModel;
        }

        /// <inheritdoc cref="IAccessLabelPasswordMessageProvider"/>
        string IAccessLabelPasswordMessageProvider.GetConfiguredFullPasswordDetails()
        {
            // Reset first so an unset password yields an empty string rather than text left over
            // from an earlier call.
            m_AccessPassword = string.Empty;
            // The adapter value is cast to SecureString and only its Length is checked; the
            // characters are not read. Example: a 6-character password gives Length 6 > 0, so the
            // full-access text is returned.
            if (((SecureString)m_LegacyProtectionPasswordViewModel.FullAccessPasswordAdapter.PropertyValue).Length > 0)
            {
                m_AccessPassword = DialogResource.LegacyAccessControlStatus_FullPassword;
            }
            return m_AccessPassword;
        }

        /// <inheritdoc cref="IAccessLabelPasswordMessageProvider"/>
        string IAccessLabelPasswordMessageProvider.GetConfiguredFailSafePasswordDetails()
        {
            m_AccessPassword = string.Empty;
            if (((SecureString)m_LegacyProtectionPasswordViewModel.FailsafeAccessPasswordAdapter.PropertyValue).Length > 0)
            {
                m_AccessPassword = DialogResource.LegacyAccessControlStatus_FailSafeFullPassword;
            }
            return m_AccessPassword;
        }

        /// <inheritdoc cref="IAccessLabelPasswordMessageProvider"/>
        string IAccessLabelPasswordMessageProvider.GetConfiguredReadPasswordDetails()
        {
            m_AccessPassword = string.Empty;
            if (((SecureString)m_LegacyProtectionPasswordViewModel.ReadAccessPasswordAdapter.PropertyValue).Length > 0)
            {
                m_AccessPassword = DialogResource.LegacyAccessControlStatus_ReadPassword;
            }
            return m_AccessPassword;
        }

        /// <inheritdoc cref="IAccessLabelPasswordMessageProvider"/>
        string IAccessLabelPasswordMessageProvider.GetConfiguredHmiPasswordDetails()
        {
            m_AccessPassword = string.Empty;
            if (((SecureString)m_LegacyProtectionPasswordViewModel.HmiAccessPasswordAdapter.PropertyValue).Length > 0)
            {
                m_AccessPassword = DialogResource.LegacyAccessControlStatus_HMIPassword;
            }
            return m_AccessPassword;
        }
    }
}
