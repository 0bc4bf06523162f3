// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid interface IGridScrolling, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.DomainGrid
{
    public interface IGridScrolling
    {
        /// <summary>Raised when the horizontal scroll bar shows or hides.</summary>
        event System.EventHandler HorizontalScrollbarActiveChanged;
    }
}
