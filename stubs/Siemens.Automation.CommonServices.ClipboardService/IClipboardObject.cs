// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IClipboardObject:
// an object on the clipboard.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardObject
    {
        object RealObject { get; }

        /// <summary>The clipboard type of the object.</summary>
        IClipboardTypeDescriptor TypeDescriptor { get; }

        ClipboardObjectRoles Roles { get; }
    }
}
