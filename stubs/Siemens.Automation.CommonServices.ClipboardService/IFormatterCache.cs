// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IFormatterCache.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IFormatterCache
    {
        object GetReadOnlyFormatter(System.Type formatterType);
        /// <summary>Gives the formatters and leaves this cache empty.</summary>
        IFormatterCache Detach();
    }
}
