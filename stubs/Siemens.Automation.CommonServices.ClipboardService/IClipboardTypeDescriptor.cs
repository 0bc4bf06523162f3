// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IClipboardTypeDescriptor, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardTypeDescriptor
    {
        /// <summary>The name of the clipboard type, e.g. "CF_TAGS".</summary>
        string Type { get; }
    }
}
