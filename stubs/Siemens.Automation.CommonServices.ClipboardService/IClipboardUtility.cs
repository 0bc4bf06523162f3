// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IClipboardUtility.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardUtility : System.IDisposable
    {
        IFormatterCache FormatterCache { get; }

        /// <summary>The formatter the copy writes into (the utility's cache, also as its configuration); null for none.</summary>
        IFormatterCache Formatter { get; }

        /// <summary>The data to put on the clipboard: the formatters written.</summary>
        IFormatterCache DataObject { get; }

        IClipboardService ClipboardService { get; }
    }
}
