/*
 * UISizeEditor edits a size in place with a borderless SizeControl. EditValue stores the context
 * before deferring to the base editor, Copy returns a new blank SizeControl, and the value cell
 * always shows the dot-dot-dot bitmap.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class UISizeEditor : UIInPlaceControlBase
    {
        public UISizeEditor()
            : base()
        {
            this.borderStyle = BorderStyle.None;
            this.EditorControl = new SizeControl();
        }

        /// <summary>
        /// The context is stored first, so the base call gets the current this.typeContext.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, Object value)
        {
            this.SetContext(typeContext, provider);
            return base.EditValue(this.typeContext, provider, value);
        }

        public override Control Copy()
        {
            SizeControl sEmpty = new SizeControl();
            return sEmpty;
        }

        /// <summary>
        /// Draws the bitmap at the top-left of the cell whatever the value; the using block
        /// disposes the bitmap after drawing.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            Graphics g = e.Graphics;
            if (e.Value != null)
                e.Value.GetType();
            using (Bitmap UtahBitMap = Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl.GetDotDotDotBitmap())
            {
                g.DrawImage(UtahBitMap, new Point(0, 0));
            }
        }

        /// <summary>
        /// True makes the grid call PaintValue for every value.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
