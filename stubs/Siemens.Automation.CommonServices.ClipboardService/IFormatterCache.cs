// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IFormatterCache.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IFormatterCache
    {
        object GetReadOnlyFormatter(System.Type formatterType);
        /// <summary>The formatter of the type to write into, made on first use; null for a type the cache can't make.</summary>
        object GetWritableFormatter(System.Type formatterType);
        /// <summary>Gives the formatters and leaves this cache empty.</summary>
        IFormatterCache Detach();

        /// <summary>The clipboard the cache belongs to.</summary>
        IClipboardService ClipboardService { get; }

        /// <summary>The data object of the copy, which carries its data by type besides the formatters.</summary>
        System.Windows.Forms.IDataObject SharedDataObject { get; }
    }
}
