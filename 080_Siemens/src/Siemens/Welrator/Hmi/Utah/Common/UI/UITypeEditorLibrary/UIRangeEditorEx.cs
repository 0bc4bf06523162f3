/*
 * Editor that hands the base HmiUITypeEditor a new RangeControlEx as its editing control;
 * everything else is inherited.
 */
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Dialogs;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIRangeEditorEx : HmiUITypeEditor
    {
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            return new RangeControlEx();
        }
    }
}
