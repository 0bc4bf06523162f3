/*
 * UIPointsEditor edits a whole points collection in place with a borderless PointsControlInplace.
 * EditValue stores the context before the base editor runs, and Copy returns a fresh control with
 * no value or context.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Resources;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class UIPointsEditor : UIInPlaceControlBase
    {
        public UIPointsEditor()
            : base()
        {
            this.EditorControl = new PointsControlInplace();
            this.borderStyle = BorderStyle.None;
        }

      
        /// <summary>
        /// The context is stored first, so the base editor works with this.typeContext.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, Object value)
        {
            this.SetContext(typeContext, provider);           
            return base.EditValue(this.typeContext, provider, value);
        }

        /// <summary>
        /// The copy is a new blank control; it carries no context or value from this editor.
        /// </summary>
        public override Control Copy()
        {
            PointsControlInplace pciEmpty = new PointsControlInplace();  
            return pciEmpty;  
        }
    }
}
