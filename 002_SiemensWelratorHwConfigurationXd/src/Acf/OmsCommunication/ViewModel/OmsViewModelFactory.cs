/*
 * Builds the OMS communication view model for a core object. Every call creates a new view model
 * with its own certificate command handler and a new property adapter factory, both bound to the
 * same stored core object. No state is shared between the view models it returns.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Commands;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    /// This class exposes business processes OmsUIPropertyAdapter
    /// </summary>
    internal class OmsViewModelFactory : IOmsViewModelFactory
    {
        #region private Construction
        private readonly ICoreObject m_CoreObject;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of <see cref="OmsViewModelFactory"/>.
        /// </summary>
        internal OmsViewModelFactory(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
        }
        #endregion

        public IOmsCommunicationViewModel GetOmsCommunicationViewModel()
        {
            return new OmsCommunicationViewModel(new OmsCertificatesCommandHandler(m_CoreObject), new OmsCommunicationPropertyAdapterFactory(m_CoreObject));
        }
    }
}
