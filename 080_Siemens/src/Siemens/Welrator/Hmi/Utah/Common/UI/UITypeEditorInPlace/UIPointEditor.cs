/*
 * UIPointEditor edits a point in place with a PointControl and no border. EditValue stores the
 * context before deferring to the base editor, Copy hands out a new blank PointControl, and the
 * value cell always shows the dot-dot-dot bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class UIPointEditor : UIInPlaceControlBase
    {
        public UIPointEditor()
            : base()
        {
            this.EditorControl = new PointControl();
            this.borderStyle = BorderStyle.None;
        }

        /// <summary>
        /// SetContext runs first, so the base call receives the context that was just stored in
        /// this.typeContext.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, Object value)
        {
            this.SetContext(typeContext, provider);
            return base.EditValue(this.typeContext, provider, value);
        }

        public override Control Copy()
        {               
            return new PointControl();  
        }

        /// <summary>
        /// Draws the same bitmap at the cell's top-left corner whatever the value is; the using
        /// block disposes the bitmap after drawing.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            Graphics g = e.Graphics;
            if (e.Value != null)
                e.Value.GetType();
            using (Bitmap bitMap = Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl.GetDotDotDotBitmap())
            {
                g.DrawImage(bitMap, new Point(0, 0));
            }
        }

        /// <summary>
        /// Returning true makes the grid call PaintValue for every value.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
