// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid interface IGridScrolling, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.DomainGrid
{
    public interface IGridScrolling
    {
        /// <summary>Raised when the horizontal scroll bar shows or hides.</summary>
        event System.EventHandler HorizontalScrollbarActiveChanged;

        /// <summary>Whether the horizontal scroll bar shows.</summary>
        bool HorizontalScrollbarActive { get; }

        /// <summary>The height of the horizontal scroll bar, in pixels.</summary>
        int ScrollBarThickness { get; }

        /// <summary>Brings the column into view.</summary>
        void ScrollHorizontal(string columnIdentifier);

        /// <summary>Brings the cell into view.</summary>
        void ScrollCellInView(object rowIdentifier, string columnIdentifier, bool alignTop);

        /// <summary>The horizontal scroll bar.</summary>
        Siemens.Automation.UI.Controls.HScrollBar HorizontalScrollBar { get; }
    }
}
