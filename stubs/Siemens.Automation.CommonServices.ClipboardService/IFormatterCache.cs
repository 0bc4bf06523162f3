// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IFormatterCache.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IFormatterCache
    {
        object GetReadOnlyFormatter(System.Type formatterType);
        void SetFormatter(System.Type formatterType, object formatter);
        /// <summary>Gives the formatters and leaves this cache empty.</summary>
        IFormatterCache Detach();
    }
}
