/*
 * UISpinEditor edits numbers in place with a SpinControl that CreateEditorControl builds with the
 * editor's isInGrid flag. EditValue stores the context first, then has the control read its
 * limits, then lets the base editor run. Copy returns a borderless SpinControl with its input
 * constraints cleared.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.GraphX;
using System.Windows.Forms;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class  UISpinEditor : UIInPlaceControlBase
    {
        public override  object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
        {
            // The context must be stored before ObtainLimits, which reads its limits while the
            // value is edited; EditorControl must be a SpinControl or the call after the cast
            // fails.
            this.SetContext(typeContext, provider);
            (this.EditorControl as SpinControl).ObtainLimits();
            return base.EditValue(this.typeContext, provider, value);
        }

        public override  Control Copy()
        {
            // The copy gets the same isInGrid flag as the editor's own control.
            SpinControl spinControl = new SpinControl(this.isInGrid);
            spinControl.BorderStyle = BorderStyle.None;
            IInPlaceUICues inPlaceUiCues = (IInPlaceUICues)spinControl;
            if (inPlaceUiCues != null)
                inPlaceUiCues.UserInputConstraints = (IUserInputConstraints[])null;
            return (Control)spinControl;
        }

        /// <summary>
        /// Factory for the editor's own control; subclasses override it to use another SpinControl
        /// type.
        /// </summary>
        protected override  IHmiUITypeEditorControl CreateEditorControl()
        {
            return (IHmiUITypeEditorControl)new SpinControl(this.isInGrid);
        }
    }
}
