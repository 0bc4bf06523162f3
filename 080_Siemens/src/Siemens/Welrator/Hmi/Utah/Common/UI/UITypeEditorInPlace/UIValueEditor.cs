/*
 * UIValueEditor edits a value in place with a borderless ValueControl. EditValue stores the
 * context before deferring to the base editor, and Copy returns a new ValueControl with no context
 * or value.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Tag.Interfaces;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{ 
    public class UIValueEditor : UIInPlaceControlBase
    {   
        public UIValueEditor()
            : base()
        {
            this.EditorControl = new ValueControl();
            this.borderStyle = BorderStyle.None;
        }

        /// <summary>
        /// The context is stored first, so the base editor gets this.typeContext.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
        {
            this.SetContext(typeContext, provider);
            return base.EditValue(this.typeContext, provider, value);
        }

        /// <summary>
        /// The copy is a new blank ValueControl.
        /// </summary>
        public override Control Copy()
        {
            ValueControl vEmpty = new ValueControl();
            return vEmpty;
        }   
    }
}
