/*
 * Exporter contract that checks consistency against a message list and writes XML for a given
 * export context.
 */
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    internal interface IOpcXmlExporter
    {
        bool CheckConsistency(OPCMessageListSender messageList);

        void Export(XmlWriter xmlWriter, ExportContext exportContext);
    }
}
