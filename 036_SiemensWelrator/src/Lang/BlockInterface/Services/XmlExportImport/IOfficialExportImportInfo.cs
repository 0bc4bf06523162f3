/*
 * Pairs an IMember with an XML element name and value, the unit that IOfficialExportExtender
 * returns.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    public interface IOfficialExportImportInfo
    {
        IMember Member { get; }

        string ElementName { get; }

        string ElementValue { get; }
    }
}
