/*
 * Editor that hands the base HmiUITypeEditor a new RangeControl as its editing control; everything
 * else is inherited.
 */
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Dialogs;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIRangeEditor : HmiUITypeEditor
    {
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            return new RangeControl();
        }

    }
}
