using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;
namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// The export format validator, as its users call it.
    /// </summary>
    public interface IExportFormatValidator
    {
        bool IsValidExportFormat(ICoreObject visiblePart, string exportFormat);
    }
}
