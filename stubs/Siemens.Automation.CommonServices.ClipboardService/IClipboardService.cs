// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IClipboardService:
// the program's clipboard.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardService
    {
        IFormatterCache ClipboardData { get; }

        void SetClipboardData(IFormatterCache data);

        /// <summary>The data on the clipboard, to be asked for by its type.</summary>
        System.Windows.Forms.IDataObject GetClipboardData();

        /// <summary>The clipboard's formatter of the type to write into (the clipboard's data made on first use).</summary>
        object GetWritableFormatter(System.Type formatterType);
    }
}
