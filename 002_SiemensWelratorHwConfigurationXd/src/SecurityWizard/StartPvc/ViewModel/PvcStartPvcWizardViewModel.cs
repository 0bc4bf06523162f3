using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc.ViewModel
{
    /// <summary>
    /// ViewModel class that provides the start security wizard view element
    /// </summary>
    internal class PvcStartPvcWizardViewModel : IPvcStartPvcWizardViewModel
    {
        /// <summary>
        /// Created on first read and then reused, so every read of PvcStartSecurityWizardAdapter
        /// returns the same adapter.
        /// </summary>
        private IPropertyAdapter m_PvcStartSecurityWizardAdapter;        
        private readonly IPvcStartSecurityWizardPropertyAdapterFactory m_PvcStartSecurityWizardPropertyAdapterFactory;

        #region Constructor
        /// <summary>
        /// Constructor indicating the underlying model and view
        /// </summary>   
        /// <param name="pvcStartSecurityWizardPropertyAdapterFactory">Factory creating the start security wizard property adapter</param>
        internal PvcStartPvcWizardViewModel(
            IPvcStartSecurityWizardPropertyAdapterFactory pvcStartSecurityWizardPropertyAdapterFactory)
        {
            m_PvcStartSecurityWizardPropertyAdapterFactory = pvcStartSecurityWizardPropertyAdapterFactory;
        }
        #endregion

        #region Public properties
        
        /// <summary>
        /// Property adapter for start security wizard as PVC
        /// </summary>
        IPropertyAdapter IPvcStartPvcWizardViewModel.PvcStartSecurityWizardAdapter => GetPropertyAdapter();

        #endregion

        #region Methods
        /// <summary>
        /// return the designated property adapter instance, created on first use.
        /// </summary>
        private IPropertyAdapter GetPropertyAdapter()
        {
            // Returns null when the factory is null. A null result is not cached, so later reads
            // try again.
            return m_PvcStartSecurityWizardAdapter ?? (m_PvcStartSecurityWizardAdapter = m_PvcStartSecurityWizardPropertyAdapterFactory?.CreatePropertyAdapter());
        }
        #endregion
    }
}
