/*
 * Turns the business-logic adapters of one certificate folder into a dictionary keyed by property
 * name, which the OPC UA clients container uses for its lookups and its property list.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// Builds the adapters of one OPC UA client's certificate folder (group id, folder name, service type ...),
    /// keyed by property name.
    /// </summary>
    internal class OpcUaClientsAdapterFactory : IOpcUaClientsAdapterFactory
    {
        private readonly IConfigObject m_ConfigObject;

        internal OpcUaClientsAdapterFactory(IConfigObject configObject)
        {
            m_ConfigObject = configObject;
        }

        IDictionary<string, IPropertyAdapter> IOpcUaClientsAdapterFactory.GetOpcUaClientsAdapters(IDynamicCertificateAddOns dynamicCertificateAddOns, IDynamicCertificateFolder dynamicCertificateFolder)
        {
            // Builds new business-logic adapters on each call, bound to the given object and
            // folder; the add-ons argument is not passed on.
            IOpcUaClientBlAdapters blAdapters = new DynamicCertificatesBlAdapters(m_ConfigObject, dynamicCertificateFolder);
            var adapters = new Dictionary<string, IPropertyAdapter>();
            foreach (IPropertyAdapter adapter in blAdapters.GetPropertyAdapters())
            {
                // Assigning through the indexer instead of calling Add means a duplicate property
                // name replaces the earlier adapter without throwing. For example, two adapters
                // named "Name" leave only the second one in the dictionary.
                adapters[adapter.PropertyName] = adapter;
            }
            // When no adapters are produced, the result is an empty dictionary, not null.
            return adapters;
        }
    }
}
