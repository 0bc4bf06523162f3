// Stands in for the host framework's Siemens.Automation.DomainServices.UI.OnlineCommon interface IBoardSelectionControl.
namespace Siemens.Automation.DomainServices.UI.OnlineCommon
{
    public interface IBoardSelectionControl
    {
        /// <summary>Disposes the board selection control (063's F-address assignment service does, while its context is attached).</summary>
        void DisposeControl();
    }
}
