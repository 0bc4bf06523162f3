// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IIndependentFormatter.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IIndependentFormatter
    {
        System.Collections.Generic.IEnumerable<IClipboardObject> GetClipboardObjects();
    }
}
