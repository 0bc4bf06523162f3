using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;

namespace Siemens.TechTrace.Device.Plc.S71500.ClientData
{
    /// <summary>
    /// In the client data lifecycle is the TECH_TRACE plug-in the instance and uses the client data interface only
    /// to store, present and manage the acquired data inside the AP project file.
    /// </summary>
    internal interface IClientDataProvider
    {
        /// <summary>
        /// Creates the trace device client data.
        /// </summary>
        /// <param name="identManagerExportImport">
        /// The client data part of ident manager needs an export-writer instance
        /// </param>
        /// <param name="refIds">
        /// List of ref ids which need to be stored in the client data. Usually all is stored but for legacy handling this information was necessary. 
        /// </param>
        byte[] CreateClientData(IIdentManagerExportImport identManagerExportImport, List<int> refIds = null);

        /// <summary>
        /// The client data is read into the data instance and provides the read elements.
        /// </summary>
        /// <param name="clientDataReader">The reader which reads the device client data.</param>
        /// <param name="onIdentManagerDataRead">
        /// The ident manager needs an import reader which is a part of the client data which can be provided via
        /// this delegate. The delegate is executed in this method.
        /// </param>
        /// <param name="onDeviceInformationRead">
        /// These are data which is useful to merge newly when importing data and presenting version differences.
        /// If customers export technology packages, then there is a chance that those have different import/export
        /// mechanism. With this information is progress possible.
        /// </param>
        void ReadClientData(ClientDataReader clientDataReader, System.Action<string> onIdentManagerDataRead, System.Action<XmlReader> onDeviceInformationRead);
    }
}
