/*
 * The in-place variant of the Y-axis list editor. Its constructor attaches a YAxisListCtrl built
 * with false right away, and Copy builds a new control of the same kind that shares this editor's
 * UtahContext.
 */
#region using directives
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
#endregion
namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    public class YAxisListEditorInPlace : UIInPlaceControlBase
    {

        public YAxisListEditorInPlace()
        {
            this.EditorControl = new YAxisListCtrl(false);
        }

        public override System.Windows.Forms.Control Copy()
        {
            IHmiUITypeEditorControl ctrl = new YAxisListCtrl(false);
            ctrl.Context = this.UtahContext;
            return ctrl as System.Windows.Forms.Control;
        }
    }
}
