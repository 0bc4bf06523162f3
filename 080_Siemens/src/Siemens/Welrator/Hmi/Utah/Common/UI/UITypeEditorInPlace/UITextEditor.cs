/*
 * UITextEditor edits text in place with a TextControl and EditStyle None, so the grid offers no
 * drop-down or dialog button. EditValue stores the context before deferring to the base editor,
 * Copy returns a fresh TextControl, and the value cell paints nothing.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using System.ComponentModel;
using System.Drawing.Design;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class UITextEditor : UIInPlaceControlBase
    {
        public UITextEditor()
            : base()
        {
            EditStyle = UITypeEditorEditStyle.None;
            this.EditorControl = new TextControl();
        }

        /// <summary>
        /// The context is stored first, so the base call gets this.typeContext.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
        {
            this.SetContext(typeContext, provider);
            return base.EditValue(this.typeContext, provider, value);
        }

        /// <summary>
        /// The copy is a new TextControl with no value.
        /// </summary>
        public override System.Windows.Forms.Control Copy()
        {
            TextControl textControl = new TextControl();
            return textControl;
        }
        /// <summary>
        /// Paints nothing, matching GetPaintValueSupported returning false.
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
