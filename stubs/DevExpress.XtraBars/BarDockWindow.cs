// Stands in for the DevExpress control library (no registry serves it): a window of a bar manager that
// docks like a bar and holds a control.
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace DevExpress.XtraBars
{
    public class BarDockWindow : Component
    {
        public event EventHandler Loaded;

        public BarManager Manager { get; set; }

        public string Text { get; set; }

        public Control Control { get; set; }

        public bool Visible { get; set; } = true;

        // Called once the manager's layout is read back.
        public virtual void OnLoaded()
        {
            Loaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
