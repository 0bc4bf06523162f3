// Stands in for the host framework's Siemens.Automation.DomainServices.UI.OnlineCommon interface IBoardSelectionControl.
namespace Siemens.Automation.DomainServices.UI.OnlineCommon
{
    public interface IBoardSelectionControl
    {
    }
}
