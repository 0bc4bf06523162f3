/*
 * Edits a property through the base HmiUITypeEditor, hosting an object picker limited to the
 * TypeResolver.EventLog type with AllowEmptyItem set.
 */
using System;

using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIMessageLogEditor : HmiUITypeEditor
    {
        public UIMessageLogEditor()
            : base()
        {
        }

        #region IMPLEMENTATION OF HmiUITypePicker
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // Each call builds a new picker with a one-element type array.
            return new ObjectPicker.ObjectPicker(new Type[] { TypeResolver.EventLog }) { AllowEmptyItem = true };
        }
        #endregion
    }
}
