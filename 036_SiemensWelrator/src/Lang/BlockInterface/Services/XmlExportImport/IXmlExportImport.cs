/*
 * Exports a block from an XmlExportInfo and imports or validates one from an XmlImportInfo. It
 * tells whether an XmlExportImportMode can be exported and writes snapshot values to an XmlWriter;
 * every method reports a bool.
 */
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    public interface IXmlExportImport
    {
        bool Export(XmlExportInfo info);

        bool Import(XmlImportInfo info);

        bool ValidateXml(XmlImportInfo info);

        bool CanBeExported(XmlExportImportMode mode);

        bool ExportSnapshotValues(XmlWriter wr);
    }
}
