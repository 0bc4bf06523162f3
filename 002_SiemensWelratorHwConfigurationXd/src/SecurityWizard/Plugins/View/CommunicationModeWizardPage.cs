using System.Windows.Forms;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Provides subclasses of clses SecurityWizard.Plugins.Base.SecurityWizardPageBase
    /// </summary>
    internal class CommunicationModeWizardPage : SecurityWizardPageBase
    {
        /// <summary>
        /// To Check whether the page is valid or not
        /// </summary>
        private bool m_IsValid = false;
               
        #region Construction and Finalization
        /// <summary>
        /// Resource in .txt-file , used for Property:  Position
        /// </summary>
        private const uint m_PositionIndex = 2;

        /// <summary>
        /// Resource in .txt-file , used for Property:  Title
        /// </summary>
        private const string m_TitleResourceId = "CommunicationDisplayHeader";

        /// <summary>
        /// Resource in .txt-file , Used for Property:  Hint
        /// </summary>
        private const string m_HintResourceId = "CommunicationHintText";

        /// <summary>
        /// Creates an new instance of class CommunicationModeWizardPage.
        /// </summary>
        public CommunicationModeWizardPage(ICoreObject coreObject) 
            : base(m_TitleResourceId, m_HintResourceId, m_PositionIndex)
        {
            // The view model is built from the element with position number 5 under coreObject;
            // there is no null check here, unlike AccessWizardPage.
            var plcCoreObject = NavigationUtilities.GetElementByPositionNumber(coreObject, 5);
            IOmsViewModelFactory omsViewModelFactory = new OmsViewModelFactory(plcCoreObject);
            var omsViewModel = omsViewModelFactory.GetOmsCommunicationViewModel();

            m_ContentControl = new CommunicationModeWizardPageView(omsViewModel);
            // Always valid once constructed; nothing here recomputes it.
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

            // Assigning this raises no change event, so the wizard is not told about it.
            protected set
            {
                m_IsValid = value;
            }
        }
        #endregion Public Properties
    }
}
