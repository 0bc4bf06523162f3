/*
 * Builds, on each request, a name-keyed set of property adapters with one
 * DynamicCertificatePropertyContainer per dynamic certificate add-on folder read from the client
 * handler. Each folder container receives the shared config object and its own folder, so the
 * result reflects the handler's data at the moment GetAdapters is called.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    internal class DynamicCertificatePropContainers : DynamicCertificateAbstractPropertyContainer
    {
        private readonly IConfigObject m_ConfigObject;
        private readonly IDynamicCertificateClientHandler m_DynamicCertificateClientHandler;
        public DynamicCertificatePropContainers(
            IConfigObject configObject,
            IDynamicCertificateClientHandler dynamicCertificateClientHandler,
            string propertyName)
            : base(propertyName)
        {
            this.m_ConfigObject = configObject;
            this.m_DynamicCertificateClientHandler = dynamicCertificateClientHandler;
        }

        protected override IDictionary<string, IPropertyAdapter> GetAdapters()
        {
            // Read is called on every GetAdapters call; a null result leaves both collections
            // empty and an empty dictionary is returned.
            var dynamicCertificateClients = m_DynamicCertificateClientHandler.Read();
            var containerList = new List<IPropertyContainer>();
            var dictionaryMethod = new Dictionary<string, IPropertyAdapter>();

            if (dynamicCertificateClients != null)
            {
                foreach (var runTimeCertificatePropertyContainer in dynamicCertificateClients.DynamicCertificateAddOn.Select(addOn => new DynamicCertificatePropertyContainer(m_ConfigObject, addOn)))
                {
                    containerList.Add(runTimeCertificatePropertyContainer);
                }
            }

            if (containerList.Count > 0)
            {
                foreach (var propertyContainer in containerList)
                {
                    // Only containers that also implement IPropertyAdapter are kept; when two
                    // share a PropertyName, the first one in add-on order wins and later ones are
                    // skipped instead of throwing.
                    var adapter = propertyContainer as IPropertyAdapter;
                    if (adapter != null && !dictionaryMethod.ContainsKey(adapter.PropertyName))
                    {
                        dictionaryMethod.Add(adapter.PropertyName, adapter);
                    }
                }
            }
            return dictionaryMethod;
        }
    }
}
