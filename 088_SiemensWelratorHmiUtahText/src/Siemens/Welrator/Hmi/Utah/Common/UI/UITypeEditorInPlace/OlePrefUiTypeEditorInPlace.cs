using System;
using System.Windows.Forms;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.ManagerServices;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Services.Enum;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class OlePrefUiTypeEditorInPlace : UIInPlaceControlBase
    {

        public OlePrefUiTypeEditorInPlace() : base()
        {

            // Each instance owns its own OlePrefControl as the in-place editor.
            this.EditorControl = new OlePrefControl();
            // No border, so the control blends into the grid cell it edits.
            this.borderStyle = BorderStyle.None;

        }

		public override object  EditValue(System.ComponentModel.ITypeDescriptorContext typeContext,   System.IServiceProvider  provider, object value)
		{
            // we get the typeContext data for the first time at this point.
            SetContext(typeContext, provider);
            // SetContext runs first so the base call sees the stored context and provider rather
            // than the arguments alone.
            return base.EditValue(this.typeContext, provider, value);
		}
		

        // this methhod is used to copy the EditorControl object to use
        // in another editor within the same RowData. We override here
        // so that Copy() returns the correct editorcontrol.
		public override System.Windows.Forms.Control Copy()
		{
			// A new control is returned on every call, so editors in the same row never share one
			// control instance.
			OlePrefControl olePrefControl = new OlePrefControl();
  
			return olePrefControl;
		}

		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			// No value preview is painted for this editor.
			bool result = false;
			return result;
        }
    }
}
