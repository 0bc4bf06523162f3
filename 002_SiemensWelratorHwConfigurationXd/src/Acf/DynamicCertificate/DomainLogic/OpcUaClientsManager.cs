/*
 * Adds and deletes the OPC UA clients of a CPU, each a certificate folder of the OPC UA service.
 * Each operation builds a new client handler from the CPU's config object. That handler reads the
 * stored configuration, changes it and writes it back. The change is then mirrored into the shared
 * property containers that the grid reads, so the grid rows follow the stored state. The browsable
 * collection is rebuilt on every read and shows the containers as they are at that moment.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// Adds and deletes the OPC UA clients (certificate folders of the OPC UA service) of a CPU: the folder is written
    /// through the client handler and shown through the certificate containers the dialog holds.
    /// </summary>
    internal class OpcUaClientsManager : IOpcUaClientsManager
    {
        private readonly ICoreObject m_Cpu;
        private readonly IDynamicCertificatePropertyContainers m_DynamicCertificatePropertyContainers;

        internal OpcUaClientsManager(ICoreObject cpu, IDynamicCertificatePropertyContainers dynamicCertificatePropertyContainers)
        {
            m_Cpu = cpu;
            m_DynamicCertificatePropertyContainers = dynamicCertificatePropertyContainers;
        }

        /// <summary>
        /// Each read builds a new row collection from the containers, so callers such as the id
        /// search always see the current clients.
        /// </summary>
        IBrowsableCollection IOpcUaClientsManager.OpcUaClientBrowsableCollection
        {
            get
            {
                var collectionFactory = new GridOpcUaClientBrowsableCollectionFactory();
                return collectionFactory.CreateBrowsableCollection(m_DynamicCertificatePropertyContainers as IPropertyContainer, new GridOpcUaClientBrowsableFactory());
            }
        }

        IDynamicCertificateFolder IOpcUaClientsManager.CreateOpcUaClient(int id, string folderName)
        {
            IDynamicCertificateClientHandler handler = CreateClientHandler();
            // The handler can be null, for example when the factory has no handler for the service
            // type, and then no client is made. The int id is cast to uint unchecked.
            IDynamicCertificateFolder folder = handler?.Create((uint)id, folderName);
            if (folder != null)
            {
                // The folder enters the display containers only after the handler has stored it,
                // so a failed store leaves the grid unchanged.
                m_DynamicCertificatePropertyContainers?.AddDynamicCertificateFolder(folder);
            }
            return folder;
        }

        bool IOpcUaClientsManager.DeleteOpcUaClient(Guid folderGuId)
        {
            IDynamicCertificateClientHandler handler = CreateClientHandler();
            // Success is decided by the stored delete alone. If no container is found under the
            // folder's GUID string, the result still stays true.
            if (handler == null || !handler.Delete(folderGuId))
            {
                return false;
            }
            if ((m_DynamicCertificatePropertyContainers as IPropertyContainer)?[folderGuId.ToString()] is IPropertyContainer folderContainer)
            {
                m_DynamicCertificatePropertyContainers.DeleteDynamicCertificateFolder(folderContainer);
            }
            return true;
        }

        private IDynamicCertificateClientHandler CreateClientHandler()
        {
            // The serializer and config object are passed to a new factory on every call, and
            // nothing is cached between operations.
            IDynamicCertificateHandlerFactory handlerFactory = new DynamicCertificateHandlerFactory(new DynamicClientsSerializer(), m_Cpu.GetConfigObject());
            return handlerFactory.Create(DynamicCertificateServiceType.OpcUaService);
        }
    }
}
