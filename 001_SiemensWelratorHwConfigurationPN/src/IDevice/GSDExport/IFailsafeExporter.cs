/*
 * Writes the failsafe parts of a GSD export to a writer the caller supplies: parameters, input and
 * output data items, and IO data attributes, with IsFailsafe exposed alongside.
 */
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    internal interface IFailsafeExporter
    {
        bool IsFailsafe { get; }

        void ExportFailsafeParameters(System.Xml.XmlTextWriter writer);

        void ExportInputDataItems(System.Xml.XmlTextWriter writer);

        void ExportOutputDataItems(System.Xml.XmlTextWriter writer);

        void ExportIoDataAttributes(System.Xml.XmlTextWriter writer);
    }
}
