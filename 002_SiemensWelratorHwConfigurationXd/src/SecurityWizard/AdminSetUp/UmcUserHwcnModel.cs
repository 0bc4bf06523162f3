/*
 * Small display model for one user. The name and user type are fixed at construction, and the icon
 * is derived from the type.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal class UmcUserHwcnModel : IUmcUserHwcnModel
    {
        private string m_UmcUserName;
        private UmcUserType m_UmcUserType;

        internal UmcUserHwcnModel(string umcUserName, UmcUserType umcUserType)
        {
            m_UmcUserName = umcUserName;
            m_UmcUserType = umcUserType;
        }

        public ImageResource UserIcon
        {
            get { return GetImageResourece(); }
        }

        /// <summary>
        /// Creates a new ImageResource on each read of UserIcon. LocalUser maps to ICO_PE_User, and
        /// every other type maps to ICO_PE_UserOffline.
        /// </summary>
        private ImageResource GetImageResourece()
        {
            return UmcUserType.LocalUser == m_UmcUserType ? 
                new ImageResource(typeof(SecurityWizardResources), "ICO_PE_User") : 
                new ImageResource(typeof(SecurityWizardResources), "ICO_PE_UserOffline");
        }

        string IUmcUserHwcnModel.UmcUserName
        {
            get { return m_UmcUserName; }
        }

        UmcUserType IUmcUserHwcnModel.TypeOfUmcUser
        {
            get { return m_UmcUserType; }
        }
    }
}
