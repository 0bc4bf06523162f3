/*
 * Supplies the description texts, help links and status icon shown next to certificate settings
 * for one configuration object. The icon and the shared global-security label are worked out once
 * in the constructor, from whether the global certificate manager is selected and whether a user
 * is logged in. Later changes to either are therefore not reflected until a new instance is
 * created. Description texts are read from resources again on each access, and HelpId builds a
 * fresh set of help links on every read.
 */
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid
{
    internal class SysLogCertificateHelpInfo:ICertificateHelpInfo
    {
        /// <summary>
        /// Configuration object that is queried for security state. Only the constructor uses it.
        /// </summary>
        private IConfigBase m_CpuCommon;
        private string m_globalSecurityLabel;
        private Image m_Image;

        internal SysLogCertificateHelpInfo(IConfigBase configObject)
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
            get { return (new MultiLanguageString("Text_SysLogServerTrustedLabel", typeof(OpcUaResources))).ToString(); }
        }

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
        /// Both label properties return the same field, so the trusted-client area and the
        /// server-certificate area always show identical hints.
        /// </summary>
        string ICertificateHelpInfo.ServerCertificateGlobalSecurityLabel
        {
            get { return m_globalSecurityLabel; }
        }

        /// <summary>
        /// Three outcomes are possible. Manager selected with a user logged in gives the
        /// information icon with the full-functionality label. Manager selected without a login
        /// gives the information icon with the enabled label. Manager not selected gives the
        /// warning icon with the disabled label, whatever the login state.
        /// </summary>
        private void SecuritySettingsLabelInfoDetails()
        {
            // The login state is read before the branch, although only the manager-selected path
            // uses it.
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
