// Stands in for the DevExpress control library (no registry serves it): the painter of the bars of a
// manager: colours, indents and the shape of the bar controls.
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraBars.Painters
{
    public class BarPainter
    {
        public BarPainter(BarManager manager)
        {
            Manager = manager;
            InitColors();
        }

        public BarManager Manager { get; }

        public virtual Color ControlBackColor
        {
            get { return SystemColors.Control; }
        }

        public virtual bool IsExistControlBackColor
        {
            get { return false; }
        }

        // Whether links are laid out at their own bounds rather than on a grid.
        public virtual bool LinksUseRealBounds
        {
            get { return false; }
        }

        protected virtual int VertIndent
        {
            get { return 2; }
        }

        protected virtual void InitColors()
        {
        }

        // Gives the control the region it is drawn in; a plain bar is its whole rectangle.
        public virtual void UpdateControlRegion(Control control)
        {
            control.Region = null;
        }
    }
}
