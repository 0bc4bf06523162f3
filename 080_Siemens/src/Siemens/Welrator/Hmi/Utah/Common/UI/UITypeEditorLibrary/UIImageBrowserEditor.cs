/*
 * Edits an image property through a drop-down ImageBrowserControl, which CreateEditorControl
 * creates afresh.
 */
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;

using Siemens.Welrator.Hmi.Utah.Common.Base;

#region CLASSES

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIImageBrowserEditor : HmiUITypeEditor
    {
        public UIImageBrowserEditor()
        {
            EditStyle = UITypeEditorEditStyle.DropDown;
        }

        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            bool fLoadFrames = false;
            UITypeAdapter.UITypeAdapter uiTypeAdapter = typeContext as UITypeAdapter.UITypeAdapter;
            // Frames are loaded only when the type context is a UITypeAdapter whose selected type
            // is TypeResolver.GifPlayer; any other context gets a control without frames.
            if (uiTypeAdapter != null && uiTypeAdapter.SelectedType == TypeResolver.GifPlayer)
            {
                fLoadFrames = true;
            }

            return new ImageBrowserControl(fLoadFrames);
        }
    }
}
#endregion
