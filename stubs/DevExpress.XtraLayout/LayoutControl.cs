// Stands in for the DevExpress control library (no registry serves it): a control that places its child
// controls by the items of its root group; the editors on it take its look (a style controller).
using System.ComponentModel;
using System.Windows.Forms;
namespace DevExpress.XtraLayout
{
    public class LayoutControl : Control, ISupportInitialize, DevExpress.Utils.IStyleController
    {
        private int initCount;

        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

        public LayoutControlGroup Root { get; set; }

        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (initCount > 0)
            {
                initCount--;
            }
            if (initCount == 0)
            {
                PerformLayout();
            }
        }

        // Puts every control of an item on the item's rectangle.
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (Root == null || initCount > 0)
            {
                return;
            }
            foreach (LayoutControlItem item in Root.ControlItems)
            {
                if (item.Control != null)
                {
                    item.Control.Bounds = item.ControlBounds;
                }
            }
        }
    }
}
