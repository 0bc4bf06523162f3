// Stands in for the DevExpress control library (no registry serves it): an item of a popup menu: caption,
// group start, visibility, and the command it runs.
using System;
namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem()
        {
        }

        public DXMenuItem(string caption)
        {
            Caption = caption;
        }

        public event EventHandler Click;

        public string Caption { get; set; }

        public bool BeginGroup { get; set; }

        public bool Visible { get; set; } = true;

        public bool Enabled { get; set; } = true;

        public object Tag { get; set; }

        public void OnClick()
        {
            if (Enabled)
            {
                Click?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
