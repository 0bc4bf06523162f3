/*
 * Editor whose editing control is a new object picker limited to the TypeResolver.Screen type,
 * with the picker's other settings left at their defaults.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIScreenValueEditor : HmiUITypeEditor
    {
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            return new Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker.ObjectPicker(new Type[] { TypeResolver.Screen });
        }
    }
}
