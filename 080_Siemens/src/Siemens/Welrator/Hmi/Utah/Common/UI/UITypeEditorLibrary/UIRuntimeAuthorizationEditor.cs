/*
 * Editor whose editing control is an object picker limited to the TypeResolver.RTAuthorization
 * type, built with "ShortName" and with AllowEmptyItem turned off so no empty entry is offered.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIRuntimeAuthorizationEditor : HmiUITypeEditor
    {
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            ObjectPicker.ObjectPicker efe = new ObjectPicker.ObjectPicker(new Type[] { TypeResolver.RTAuthorization }, "ShortName");
            efe.AllowEmptyItem = false;

            return efe;
        }
    }
}
