using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic 
{
    /// <summary>
    /// IOpcUaClientsManager
    /// </summary>
    interface IOpcUaClientsManager
    {
        /// <summary>
        /// OpcUaClientBrowsableCollection
        /// </summary>
        IBrowsableCollection OpcUaClientBrowsableCollection
        {
            // Collection of OPC UA client entries for display; it takes its id as int here, while
            // the client handler's Create takes a uint.
            get;
        }

        /// <summary>
        /// create OpcUaClient folder
        /// </summary>
        /// <param name="id">Opc ua client Id</param>
        /// <param name="folderName">Name of the folder</param>
        /// <returns></returns>
        IDynamicCertificateFolder CreateOpcUaClient(int id, string folderName);


        /// <summary>
        /// Delete the OpcUaClient Folder.
        /// </summary>
        /// <param name="folderGuId">guid of folder</param>
        /// <returns></returns>
        bool DeleteOpcUaClient(Guid folderGuId);


    }
}
