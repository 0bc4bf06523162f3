/*
 * UISmartMultiRadioButtonEditor edits a value in place through a SmartMultiRadioButtonControl. The
 * constructor sets no editor control; the control is built by the Copy overload from a properties
 * collection. The value cell paints nothing, and IsEnumHelpIdAllowed returns the base class's
 * answer.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class UISmartMultiRadioButtonEditor : UIInPlaceControlBase
    {
        public UISmartMultiRadioButtonEditor()
            : base()
        {
            borderStyle = BorderStyle.None;
        }

        /// <summary>
        /// The context is stored before the base editor runs.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, Object value)
        {
            this.SetContext(typeContext, provider);
            return base.EditValue(this.typeContext, provider, value);
        }

        /// <summary>
        /// The given collection is passed unchanged to the new control.
        /// </summary>
        public override Control Copy(ICollection MycontrolPropertiesCollection)
        {
            SmartMultiRadioButtonControl sEmpty = new SmartMultiRadioButtonControl(MycontrolPropertiesCollection);
            return sEmpty;
        }

        /// <summary>
        /// Overridden only to return the base value, so the behaviour is the base class's.
        /// </summary>
        public override bool IsEnumHelpIdAllowed
        {
            get
            {
                return base.IsEnumHelpIdAllowed;
            }
        }

        /// <summary>
        /// Draws nothing; GetPaintValueSupported is false, so the grid does not call this for a
        /// painted value.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            return;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
