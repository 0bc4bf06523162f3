/*
 * Edits a property through the base HmiUITypeEditor, hosting an ObjectPickerControl built without
 * arguments.
 */
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIObjectPicker : HmiUITypeEditor
    {
        public UIObjectPicker()
            : base()
        {
        }

        #region IMPLEMENTATION OF HmiUITypePicker
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // Each call returns a new control instance.
            return new ObjectPickerControl();
        } 
        #endregion
    }
}
