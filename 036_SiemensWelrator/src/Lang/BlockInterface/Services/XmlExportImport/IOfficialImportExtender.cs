/*
 * Brings one attribute named by AttributeName back on import: SetInfo applies a string value to a
 * member and returns a bool outcome.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    public interface IOfficialImportExtender
    {
        string AttributeName { get; }

        bool SetInfo(IMember member, string value);
    }
}
