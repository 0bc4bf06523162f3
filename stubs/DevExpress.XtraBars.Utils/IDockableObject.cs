// Stands in for the DevExpress control library (no registry serves it): an object (bar or dock window)
// that docks into a row of a bar dock control.
namespace DevExpress.XtraBars.Utils
{
    public interface IDockableObject
    {
        BarDockControl DockControl { get; }

        BarDockStyle DockStyle { get; }

        int DockRow { get; }

        int DockCol { get; }

        // The distance from the start of its row.
        int Offset { get; set; }

        bool IsVisible { get; set; }

        // Whether the object takes its row alone.
        bool UseWholeRow { get; }

        bool CanUseSameRowAs(IDockableObject dockObject);

        void MakeDocking(BarDockControl dockControl, bool updateLayout);

        void ApplyDockRowCol();

        void VisibleChanged();
    }
}
