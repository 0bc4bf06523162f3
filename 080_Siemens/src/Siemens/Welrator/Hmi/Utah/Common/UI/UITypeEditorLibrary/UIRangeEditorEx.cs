using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Dialogs;
using Siemens.Welrator.Hmi.Utah.Common.UI.DAHelper;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Same as UIRangeEditor but uses RangeControlEx.
    /// </summary>
    public class UIRangeEditorEx : HmiUITypeEditor
    {
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            return new RangeControlEx();
        }
    }
}
