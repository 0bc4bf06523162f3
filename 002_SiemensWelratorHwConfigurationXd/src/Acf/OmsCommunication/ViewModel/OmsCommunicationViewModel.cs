/*
 * Asks the command handler once for both names in s_SelectedProperties. From the returned
 * container, the factory builds one adapter per name, and the interface properties return those
 * adapters as they are.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Commands;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    /// Reads the communication settings of one CPU once, at construction, and holds the adapters the views bind to.
    /// When the settings can't be read, both adapters stay null.
    /// </summary>
    internal class OmsCommunicationViewModel : IOmsCommunicationViewModel
    {
        /// <summary>
        /// These names must match the names later passed to the factory, or the container lacks the
        /// requested property.
        /// </summary>
        private static readonly IEnumerable<string> s_SelectedProperties = new List<string> { "OmsCommunicationMode", "OmsCertificateId" };

        private readonly IPropertyAdapter m_OmsCommunicationModeAdapter;
        private readonly IPropertyAdapter m_OmsCertificateIdAdapter;

        internal OmsCommunicationViewModel(IOmsCertificatesCommandHandler commandHandler, IOmsUIPropertyAdapterFactory propertyAdapterFactory)
        {
            IPropertyContainer propertyContainer = commandHandler.CallCommandGetProperties(s_SelectedProperties);
            if (propertyContainer != null)
            {
                // Both adapters are built from the same container, so they reflect the same single
                // read of the settings.
                m_OmsCommunicationModeAdapter = propertyAdapterFactory.GetPropertyAdapter("OmsCommunicationMode", propertyContainer);
                m_OmsCertificateIdAdapter = propertyAdapterFactory.GetPropertyAdapter("OmsCertificateId", propertyContainer);
            }
        }

        IPropertyAdapter IOmsCommunicationViewModel.OmsCommunicationModeAdapter => m_OmsCommunicationModeAdapter;

        IPropertyAdapter IOmsCommunicationViewModel.OmsCertificateIdAdapter => m_OmsCertificateIdAdapter;
    }
}
