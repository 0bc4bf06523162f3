/*
 * Editor whose editing control is an object picker limited to the TypeResolver.Tag type.
 * CreateEditorControl subscribes OnItemInListTestEvent, which decides for each item the picker
 * tests whether it is accepted.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UITagValueEditor :  HmiUITypeEditor
    {

        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            ObjectPicker.ObjectPicker result = new ObjectPicker.ObjectPicker(new Type[] { TypeResolver.Tag });
            result.ItemInListTestEvent += new ObjectPicker.ObjectPicker.ItemInListTestEventHandler(OnItemInListTestEvent);
            return result;
        }

        /// <summary>
        /// EventHandler for test the list to fit the tag array size
        /// </summary>
        public void OnItemInListTestEvent(object sender, ObjectPicker.ObjectPicker.ItemInListTestEventArgs args)
        {
            if (args != null)
            {
                // Result is false by default and becomes true only when the item's BaseHmiObject
                // is an IHmiTag with ArrayCount exactly 1; a tag with ArrayCount 10 or a non-tag
                // item is rejected, and null args are ignored.
                args.Result = false;
                if (args.Item is IHmiObject)
                {
                    IHmiObject handle = ((IHmiObject)args.Item).BaseHmiObject;
                    if (handle is IHmiTag)
                    {
                        IHmiTag tag = handle as IHmiTag;
                        args.Result = tag.ArrayCount == 1;
                    }
                }
            }
        }

    }
}
