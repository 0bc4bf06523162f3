/*
 * Provides a modal type editor for XY curve lists. CreateEditorControl builds an XYCurveListCtrl
 * with a true flag and keeps it in EditorControl. EditValue runs the inherited editing, then
 * disposes that control and returns the inherited newValue. Copy builds a separate control that
 * carries the editor's UtahContext. GetEditStyle reports the modal style only when a context with
 * an instance is supplied.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    public class XYCurveListEditor : UIInPlaceControlBase
    {
        public XYCurveListEditor()
        {
            // GetEditStyle returns this value only when the context has an instance.
            editStyle = UITypeEditorEditStyle.Modal;
        }		

        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // Kept in EditorControl so that EditValue can dispose it once editing ends.
            EditorControl = new XYCurveListCtrl(true);
            return EditorControl;
        }

        public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
        {
            // The base result is not used; the edited value is read from the inherited newValue
            // field below.
            base.EditValue(typeContext, provider, value);

            // after editing finished and the resize dialog was opened, we need to dispose the control
            // to avoid any events, or something similar
            if (EditorControl != null && EditorControl is XYCurveListCtrl && EditorControl is Component ctrl)
            {
                ctrl.Dispose();
                // Clearing the field means the condition above cannot dispose this control a
                // second time.
                EditorControl = null;
            }
            return newValue;
        }
        public override Control Copy()
        {
            // Builds a fresh control with the same flag as CreateEditorControl instead of reusing
            // EditorControl.
            var control = new XYCurveListCtrl(true);			
            ((IHmiUITypeEditorControl)control).Context = UtahContext;
            return control as Control;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a context instance, the base style is used.
            if (context != null && context.Instance != null)
            {
                return editStyle;
            }
            return base.GetEditStyle(context);
        }
    }
}
