/*
 * Editor that hands the base HmiUITypeEditor a new InternalImageControl and sets its edit style to
 * Modal in the constructor, so the control is shown as a modal editor, not as a drop-down.
 */
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.ImageControls;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UISingleImageEditor : HmiUITypeEditor
    {
        public UISingleImageEditor()
        {
            this.EditStyle = UITypeEditorEditStyle.Modal;
        }

        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            InternalImageControl image = new InternalImageControl();
            return image;
        }

    }
}
