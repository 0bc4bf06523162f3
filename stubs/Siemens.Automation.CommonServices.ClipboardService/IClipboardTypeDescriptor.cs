// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IClipboardTypeDescriptor, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardTypeDescriptor
    {
        /// <summary>The name of the clipboard type, e.g. "CF_TAGS".</summary>
        string Type { get; }

        /// <summary>How many objects of the type the clipboard holds in the role (the S7-1500 trace counts tags).</summary>
        int GetInstanceCount(ClipboardObjectRoles role);
    }
}
