/*
 * UITextListEditorInplace edits a text list value in place with a borderless
 * TextImageListControlInplace built for ListType.Text. EditValue stores the context before the
 * base editor runs, and Copy builds a control with the same list type. Painted values are turned
 * off.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Text;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class UITextListEditorInplace : UIInPlaceControlBase
    {
        public UITextListEditorInplace():base()
        {
            this.EditorControl = new TextImageListControlInplace(ListType.Text);
            this.borderStyle = BorderStyle.None;
        }

        /// <summary>
        /// The context is stored before the base editor runs.
        /// </summary>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
        {
            this.SetContext(typeContext, provider);
            return base.EditValue(this.typeContext, provider, value);
        }

        /// <summary>
        /// The copy uses ListType.Text, like the editor's own control.
        /// </summary>
        public override System.Windows.Forms.Control Copy()
        {
            TextImageListControlInplace tiEmpty = new TextImageListControlInplace(ListType.Text);
            return tiEmpty;
        }  

        /// <summary>
        /// False tells the grid not to paint a value for this property.
        /// </summary>
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return false;
        }         
    }
}
