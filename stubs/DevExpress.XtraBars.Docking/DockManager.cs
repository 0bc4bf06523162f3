// Stands in for the DevExpress control library (no registry serves it): the component that owns a form's
// dock panels.
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking.Helpers;
namespace DevExpress.XtraBars.Docking
{
    public class DockManager : Component
    {
        private readonly ArrayList panels = new ArrayList();
        private DockLayoutManager layoutManager;
        private int updateCount;

        public DockManager()
        {
        }

        public DockManager(ContainerControl container)
        {
            Form = container;
        }

        public DockManager(IContainer container)
        {
            container.Add(this);
        }

        public event SizingEventHandler Sizing;

        public ContainerControl Form { get; set; }

        public BarAndDockingController Controller { get; set; }

        public object MenuManager { get; set; }

        // Type names of the controls that stay above the dock panels in z-order.
        public StringCollection TopZIndexControls { get; } = new StringCollection();

        public ArrayList Panels
        {
            get { return panels; }
        }

        public DockLayoutManager LayoutManager
        {
            get { return layoutManager ?? (layoutManager = CreateLayoutManager()); }
        }

        public bool IsUpdateLocked
        {
            get { return updateCount > 0; }
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0)
            {
                updateCount--;
            }
        }

        // A new panel docked to the side, put on the form.
        public DockPanel AddPanel(DockingStyle dock)
        {
            DockPanel panel = CreateDockPanel(dock, true);
            panel.Dock = dock;
            panels.Add(panel);
            if (Form != null)
            {
                Form.Controls.Add(panel);
            }
            return panel;
        }

        // Asks the Sizing handlers; returns whether the panel may take the size.
        public bool RaiseSizing(DockPanel panel, Size newSize)
        {
            SizingEventArgs e = new SizingEventArgs(panel, newSize);
            Sizing?.Invoke(this, e);
            return !e.Cancel;
        }

        protected virtual DockPanel CreateDockPanel(DockingStyle dock, bool createControlContainer)
        {
            return new DockPanel();
        }

        protected virtual DockLayoutManager CreateLayoutManager()
        {
            return new DockLayoutManager(this);
        }
    }
}
