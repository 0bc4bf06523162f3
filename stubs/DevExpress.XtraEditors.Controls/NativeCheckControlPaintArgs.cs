// Stands in for the DevExpress control library (no registry serves it): a check box or radio button to draw
// in the system look, with its check state.
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Controls
{
    public class NativeCheckControlPaintArgs : NativeControlPaintArgs
    {
        public NativeCheckControlPaintArgs(Graphics graphics, Rectangle bounds, ButtonPredefines kind, ButtonStates state, Brush backBrush, bool enabled, CheckState checkState)
            : base(graphics, bounds, kind, state, backBrush, enabled)
        {
            CheckState = checkState;
        }

        public CheckState CheckState { get; set; }
    }
}
