using System.Xml;
using Siemens.Automation.CommonServices.IPI;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Exports OPC UA specific xml snippets for a variable or a block.
    /// </summary>
    internal interface IOpcXmlExporter
    {
        /// <summary>
        /// Checks given data for consistency by evaluating provided information objects and add messages to the given message list.
        /// </summary>
        /// <returns><see langword="true"/> if still further checks are meaningful, else <see langword="false"/>.</returns>
        bool CheckConsistency(OPCMessageListSender messageList);

        /// <summary>
        /// Writes an xml element into the given xml stream writer "xmlWriter".
        /// </summary>
        void Export(XmlWriter xmlWriter, ExportContext exportContext);
    }
}
