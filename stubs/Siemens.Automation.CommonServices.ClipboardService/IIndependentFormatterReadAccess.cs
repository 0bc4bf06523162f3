// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IIndependentFormatterReadAccess:
// read access to the objects a clipboard formatter holds.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IIndependentFormatterReadAccess
    {
        /// <summary>The objects the formatter holds (the S7-1500 trace reads them through this access).</summary>
        System.Collections.Generic.IEnumerable<IClipboardObject> GetClipboardObjects();

        /// <summary>The clipboard types of the objects the formatter holds.</summary>
        System.Collections.Generic.ICollection<IClipboardTypeDescriptor> ClipboardTypeDescriptors { get; }
    }
}
