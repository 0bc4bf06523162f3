using System;
using System.Windows.Forms;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins._Factories;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

using AutomationBasics = Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{    
    /// <summary>
    /// Provides subclasses of clses SecurityWizard.Plugins.Base.SecurityWizardPageBase
    /// </summary>
    internal class AccessWizardPage : SecurityWizardPageBase
    {
        #region Constants
        /// <summary>
        /// Resource in .txt-file , used for Property:  Position
        /// </summary>
        private const uint m_Position = 3;

        /// <summary>
        /// Resource in .txt-file , used for Property:  Title
        /// </summary>
        private const string m_TitleResourceId = "PLCAccessDisplayHeader";

        /// <summary>
        /// Resource in .txt-file , Used for Property:  Hint
        /// </summary>
        private const string m_HintResourceId = "PLCAccessProtectionDisplayText";
        #endregion Constants

        #region Field
        /// <summary>
        /// To Check whether the page is valid or not
        /// </summary>
        private bool m_IsValid = false;
        #endregion Field

        /// <summary>
        /// Kept as a field, but after construction it is only passed to the view.
        /// </summary>
        private IAccessProtectionViewModel m_AccessControlConfigurationViewModel;

        #region Construction and Finalization
        /// <summary>
        /// Creates an new instance of class AccessWizardPage.
        /// </summary>
        internal AccessWizardPage(ICoreObject plc)  : base(m_TitleResourceId, m_HintResourceId, m_Position)
        {
            // Checked first because the node lookup below needs plc.
            if (plc == null)
                throw new System.ArgumentNullException("plc");

            // The lookup takes the element with position number 5 under plc, and its config object
            // feeds the adapters factory. A null result throws on GetConfigObject.
            var plcNode = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetElementByPositionNumber(plc, 5);

            m_AccessControlConfigurationViewModel = new AccessProtectionViewModel(new PLCAccessConfigurationUIAdaptersFactory(plcNode.GetConfigObject()));

            m_ContentControl = new AccessProtectionView(plc, m_AccessControlConfigurationViewModel);
            // Set after the view is built and never cleared; the page always reports valid.
            m_IsValid = true;
        }
        #endregion Construction and Finalization

        #region Public Properties
        /// <summary>
        /// Returns if the page is valid. This TRUE for this page.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return m_IsValid;
            }

            // Raises no IsValidChanged event.
            protected set
            {
                m_IsValid = value;
            }
        }

        #endregion Public Properties
    }
}
