// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IViewDescription: the view a
// drop or paste lands in.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IViewDescription
    {
    }
}
