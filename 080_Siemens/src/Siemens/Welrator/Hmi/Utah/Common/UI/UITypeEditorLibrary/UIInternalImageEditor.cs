/*
 * Edits an image property through a drop-down that the base HmiUITypeEditor fills with a new
 * InternalImageControl.
 */
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

using Siemens.Welrator.Hmi.Utah.Common.Base;

#region CLASSES
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIInternalImageEditor : HmiUITypeEditor
    {
        public UIInternalImageEditor()
        {
            this.EditStyle = UITypeEditorEditStyle.DropDown;
        }

        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            return new InternalImageControl();
        }
    }
}
#endregion
