// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService.ToolTipStyle.
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public enum ToolTipStyle
    {
        None,
        Cascaded,
        Hint,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Default = 3,
    }
}
