// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService class ViewDescription, as the
// S7-1500 trace names it: the view a drop lands in, by its id.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public class ViewDescription : IViewDescription
    {
        public ViewDescription(string viewId)
        {
            ViewId = viewId;
        }

        public string ViewId { get; }
    }
}
