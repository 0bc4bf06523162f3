/*
 * Supplies certificate-grid help for the case CertificateHelpFactory falls back to: the object is
 * not a CP and neither Syslog nor UMC was requested. Help links are fixed and texts come from
 * OpcUaResources. The constructor checks the security settings of the config object once and fixes
 * the icon and a single hint text. Both global-security-label properties return that same text.
 * HelpId and the two descriptions are rebuilt on every read.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    internal class CpuCertificateHelpInfo : ICertificateHelpInfo
    {
        #region Private Fields
        private System.Drawing.Image m_Image;
        private string m_globalSecurityLabel;
        #endregion

        #region Constructor
        public CpuCertificateHelpInfo(IConfigBase configObject)
        {
            SecuritySettingsLabelInfoDetails(configObject);
        }
        #endregion
        #region ICertificateHelpInfo Members
        /// <summary>
        /// Each link is the fixed prefix plus a number, so Id becomes "oh-hlp:CTHWC/1116601" and
        /// Service "oh-hlp:CTHWC/1116605".
        /// </summary>
        HelpId ICertificateHelpInfo.HelpId => new HelpId
        {
            Id = string.Format("oh-hlp:CTHWC/{0}", 1116601),
            Applicant = string.Format("oh-hlp:CTHWC/{0}", 1116602),
            Issuer = string.Format("oh-hlp:CTHWC/{0}", 1116603),
            ValidTo = string.Format("oh-hlp:CTHWC/{0}", 1116604),
            Service = string.Format("oh-hlp:CTHWC/{0}", 1116605)
        };

        string ICertificateHelpInfo.TrustedClientDescription => new MultiLanguageString("Text_TrustedClientsLabel", typeof(OpcUaResources)).ToString();

        string ICertificateHelpInfo.ServerCertificateDescription => new MultiLanguageString("Text_AuthenticationLabel", typeof(OpcUaResources)).ToString();

        System.Drawing.Image ICertificateHelpInfo.Image => m_Image;

        string ICertificateHelpInfo.TrustedClientGlobalSecurityLabel => m_globalSecurityLabel;

        string ICertificateHelpInfo.ServerCertificateGlobalSecurityLabel => m_globalSecurityLabel;

        /// <summary>
        /// Sets the security settings label info.
        /// </summary>
        /// <param name="configObject">The config object.</param>
        private void SecuritySettingsLabelInfoDetails(IConfigBase configObject)
        {
            bool isUserLoggedIn = false;
            isUserLoggedIn = SecurityHelper.IsUserLogged(configObject);
            // Three outcomes. If the global certificate manager is not selected, the result is the
            // warning icon and the disabled text, whatever the login state. If it is selected and
            // the user is logged in, the result is the information icon and the full-functionality
            // text. If it is selected but the user is not logged in, the result is the information
            // icon and the enabled text.
            if (SecurityHelper.IsGlobalCertificateManagerSelected(configObject))
            {
                if (isUserLoggedIn)
                {
                    SetHintForFullFunctionality(true);
                }
                else
                {
                    SetHintForFullFunctionality(false);
                }
            }
            else
            {
                SetHintForUserRightsInsufficient();
            }
        }

        /// <summary>
        /// Sets the hint for user rights insufficient.
        /// </summary>
        private void SetHintForUserRightsInsufficient()
        {
            // This is the only path that sets the warning icon instead of the information icon.
            m_Image = new ImageResource("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", "ICO_PE_InfoWarning").Bitmap();
            m_globalSecurityLabel = new MultiLanguageString("Text_GlobalSettingsDisabled", typeof(OpcUaResources)).ToString();
        }

        /// <summary>
        /// Sets the hint for full functionality.
        /// </summary>
        /// <param name="isUserLoggedIn">if set to <c>true</c> [is user logged in].</param>
        private void SetHintForFullFunctionality(bool isUserLoggedIn)
        {
            m_Image = new ImageResource("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", "ICO_PE_InfoInformation").Bitmap();
            m_globalSecurityLabel = isUserLoggedIn ? new MultiLanguageString("Text_GlobalSettingsFullSuntinalityEnabled", typeof(OpcUaResources)).ToString() : new MultiLanguageString("Text_GlobalSettingsEnabled", typeof(OpcUaResources)).ToString();
        }
        #endregion
    }
}
