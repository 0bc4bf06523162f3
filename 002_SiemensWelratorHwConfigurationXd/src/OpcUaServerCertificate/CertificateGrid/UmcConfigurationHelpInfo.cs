/*
 * Supplies the description texts, help links and status icon shown next to certificate settings
 * for one configuration object. The icon and the shared global-security label are fixed in the
 * constructor from the global certificate manager selection and the login state, so they go stale
 * if either changes later. Only the trusted-client text differs from SysLogCertificateHelpInfo;
 * the help links, server certificate text and label logic match it.
 */
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid
{
    internal class UmcConfigurationHelpInfo:ICertificateHelpInfo
    {
        /// <summary>
        /// Configuration object queried for security state. It is used only while the constructor
        /// runs.
        /// </summary>
        private IConfigBase m_CpuCommon;
        private string m_globalSecurityLabel;
        private Image m_Image;

        internal UmcConfigurationHelpInfo(IConfigBase configObject)
        {
            m_CpuCommon = configObject;
            SecuritySettingsLabelInfoDetails();
        }

        HelpId ICertificateHelpInfo.HelpId
        {
            get
            {
                return new HelpId()
                {
                    Id = string.Format("oh-hlp:CTHWC/{0}", 1116601),
                    Applicant = string.Format("oh-hlp:CTHWC/{0}", 1116602),
                    Issuer = string.Format("oh-hlp:CTHWC/{0}", 1116603),
                    ValidTo = string.Format("oh-hlp:CTHWC/{0}", 1116604),
                    Service = string.Format("oh-hlp:CTHWC/{0}", 1116605)
                };
            }
        }

        string ICertificateHelpInfo.TrustedClientDescription
        {
            get { return (new MultiLanguageString("Text_UmcConfigurationTrustedLabel", typeof(OpcUaResources))).ToString(); }
        }

        /// <summary>
        /// This uses the same resource key as the server certificate description in
        /// SysLogCertificateHelpInfo.
        /// </summary>
        string ICertificateHelpInfo.ServerCertificateDescription
        {
            get { return (new MultiLanguageString("Text_SysLogServerCertificateIdLabel", typeof(OpcUaResources))).ToString(); }
        }

        Image ICertificateHelpInfo.Image
        {
            get { return m_Image; }
        }

        string ICertificateHelpInfo.TrustedClientGlobalSecurityLabel
        {
            get { return m_globalSecurityLabel; }
        }

        /// <summary>
        /// This returns the same text as the trusted-client label, so both areas show the same
        /// hint.
        /// </summary>
        string ICertificateHelpInfo.ServerCertificateGlobalSecurityLabel
        {
            get { return m_globalSecurityLabel; }
        }

        /// <summary>
        /// Manager selected gives the information icon, with the full-functionality label if a user
        /// is logged in and the enabled label if not. Manager not selected gives the warning icon
        /// with the disabled label, regardless of login.
        /// </summary>
        private void SecuritySettingsLabelInfoDetails()
        {
            bool isUserLoggedIn = SecurityHelper.IsUserLogged(m_CpuCommon);

            if (SecurityHelper.IsGlobalCertificateManagerSelected(m_CpuCommon))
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

        private void SetHintForUserRightsInsufficient()
        {
            m_Image = new ImageResource("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", "ICO_PE_InfoWarning").Bitmap();
            m_globalSecurityLabel = (new MultiLanguageString("Text_GlobalSettingsDisabled", typeof(OpcUaResources))).ToString();
        }

        private void SetHintForFullFunctionality(bool isUserLoggedIn)
        {
            m_Image = new ImageResource("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", "ICO_PE_InfoInformation").Bitmap();
            m_globalSecurityLabel = isUserLoggedIn ? (new MultiLanguageString("Text_GlobalSettingsFullSuntinalityEnabled", typeof(OpcUaResources))).ToString() : (new MultiLanguageString("Text_GlobalSettingsEnabled", typeof(OpcUaResources))).ToString();
        }
    }
}
