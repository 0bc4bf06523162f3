/*
 * UIQuadRadioButtonEditor edits a value in place through a QuadRadioButtonControl, built only when
 * Copy is given a properties collection. The constructor sets no editor control, so the control
 * comes from that Copy overload. Its value cell paints nothing.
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
    public class UIQuadRadioButtonEditor : UIInPlaceControlBase
    {
        public UIQuadRadioButtonEditor()
            : base()
        {
            this.borderStyle = BorderStyle.None;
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
        /// The collection is passed unchanged to the new control, which uses it to build its
        /// buttons.
        /// </summary>
        public override Control Copy(ICollection myControlPropertiesCollection)
        {
            QuadRadioButtonControl qEmpty = new QuadRadioButtonControl(myControlPropertiesCollection);
            return qEmpty;
        }

        /// <summary>
        /// Draws nothing; GetPaintValueSupported returns false, so the grid does not ask for a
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
