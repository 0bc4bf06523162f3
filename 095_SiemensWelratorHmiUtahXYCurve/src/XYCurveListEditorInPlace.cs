/*
 * Provides the in-place variant of the XY curve list editor. The constructor creates an
 * XYCurveListCtrl with a false flag up front, and Copy builds another with that flag and the
 * editor's UtahContext.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    public class XYCurveListEditorInPlace : UIInPlaceControlBase
    {
        public XYCurveListEditorInPlace()
        {
            EditorControl = new XYCurveListCtrl(false);
        }

        public override Control Copy()
        {
            var control = new XYCurveListCtrl(false);			
            ((IHmiUITypeEditorControl)control).Context = UtahContext;
            return control as Control;
        }
    }
}
