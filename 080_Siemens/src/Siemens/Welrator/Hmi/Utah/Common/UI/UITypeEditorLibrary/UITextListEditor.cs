/*
 * Shows a sorted drop-down of the names of the text lists that match the selector
 * ListType='TextList', then writes the chosen object straight into the edited screen item's
 * property table. EditValue builds the box, and EnumerateValues fills both list and the box. The
 * object the property table currently holds is preselected, and after the drop-down closes
 * SetValueToScreenItem stores actObj. The box holds only name strings while list holds the
 * objects, so the selection handler maps the selected name back to an object and keeps it in
 * actObj. The returned value is always the incoming one.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using ListBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UITextListEditor : HmiUITypeEditor
    {
        /// <summary>
        /// Text-list objects in load order; EnumerateValues replaces the list on each call, and it
        /// is searched by name or handle because the sorted box holds only names.
        /// </summary>
        ArrayList list = new ArrayList();
        /// <summary>
        /// List box of the current EditValue call; it is set to null after disposal.
        /// </summary>
        ListBox lstBox;
        /// <summary>
        /// Object that SetValueToScreenItem writes; preselection and the selection handler set it,
        /// and it is not reset between calls.
        /// </summary>
        HmiObject actObj;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // SetValueToScreenItem and GetValueFromScreenItem later read the edited instance and
            // property through typeContext.
            typeContext = context;

            try
            {
                // Without a context, an edited instance and a provider nothing is shown and the
                // incoming value is returned.
                if (context != null && context.Instance != null && provider != null)
                {
                    edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                    ISelectionService selSvc = (ISelectionService)context.GetService(typeof(IGlobalSelectionService));
                    // The drop-down is shown only when both the editor service and a selection
                    // service registered under IGlobalSelectionService are available.
                    if (edSvc != null && selSvc != null)
                    {
                        lstBox = new ListBox();
                        lstBox.SelectionMode = SelectionMode.One;
                        lstBox.Sorted = true;
                        lstBox.BorderStyle = BorderStyle.None;
                        lstBox.KeyDown += new System.Windows.Forms.KeyEventHandler(ListBox_KeyDown);
                        lstBox.Click += new System.EventHandler(ValueChanged);
                        lstBox.SelectedIndexChanged += new System.EventHandler(listBox1_SelectedIndexChanged);
                        lstBox.SetAutotestId("bbed20bc-e237-4dc0-aa61-e223057c1392");

                        EnumerateValues(context);

                        // Preselection uses the object held in the screen item's property table,
                        // not the value argument.
                        IHmiObject hmiObjectSelected = GetValueFromScreenItem();
                        if (hmiObjectSelected != null)
                        {
                            SelectObjectInListBox(hmiObjectSelected.Handle);
                        }

                        // After EnumerateValues the height is that of one measured name, so
                        // multiplying by at most 5 shows up to five rows: with a name 15 pixels
                        // high, 8 items give 75 and 2 items give 30, while no items give a height
                        // of zero.
                        lstBox.Height *= Math.Min(lstBox.Items.Count, 5);
                        edSvc.DropDownControl(lstBox);

                        // The choice is written only when an entry is selected; closing with no
                        // selection leaves the property table untouched.
                        if (lstBox.SelectedItem != null)
                        {
                            SetValueToScreenItem();
                        }

                        // Removing a newly created delegate works because delegates are equal when
                        // their target and method match.
                        lstBox.KeyDown -= new System.Windows.Forms.KeyEventHandler(ListBox_KeyDown);
                        lstBox.Click -= new System.EventHandler(ValueChanged);
                        lstBox.SelectedIndexChanged -= new System.EventHandler(listBox1_SelectedIndexChanged);
                        lstBox.Dispose();
                        lstBox = null;
                    }
                }
            }
            catch (System.ArgumentException err)
            {
                ErrorService.AddMessage(this, OutputChannels.Standard, err);
            }
            catch (System.InvalidCastException err)
            {
                ErrorService.AddMessage(this, OutputChannels.Standard, err);
            }
            catch (System.Resources.MissingManifestResourceException err)
            {
                ErrorService.AddMessage(this, OutputChannels.Standard, err);
            }
            catch (System.InvalidOperationException err)
            {
                ErrorService.AddMessage(this, OutputChannels.Standard, err);
            }
            catch (Exception ex)
            {
                // Each exception raised in the block above is reported to ErrorService, and the
                // incoming value is still returned.
                ErrorService.AddMessage(this, OutputChannels.Standard, ex);
            }

            return value;
        }

        public void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (edSvc != null)
                {
                    edSvc.CloseDropDown();
                }
            }

        }

        /// <summary>
        /// Drop-down style only when there is a context with an instance, which EditValue also
        /// requires; otherwise the base style applies.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            return base.GetEditStyle(context);
        }

        void ValueChanged(object sender, System.EventArgs e)
        {
            if (edSvc != null)
            {
                edSvc.CloseDropDown();
            }
        }

        /// <summary>
        /// Linear search for the position in list, not in the sorted box, of the object whose
        /// Handle equals the given handle; returns -1 when none matches.
        /// </summary>
        int IndexFromImage(HmiObjectHandle handle)
        {
            for (int i = 0; i < list.Count; i++)
            {
                IHmiObject elem = (IHmiObject)list[i];
                if (elem != null && elem.Handle == handle)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The box is sorted, so the entry is selected by its name, not by its index in list.
        /// </summary>
        void SelectObjectInListBox(HmiObjectHandle hmiHandle)
        {
            if (hmiHandle.Equals(HmiObjectHandle.Empty))
            {
                return;
            }

            // The loop does not stop at a match, so if several objects share the handle, the last
            // one becomes actObj.
            for (int i = 0; i < list.Count; i++)
            {
                IHmiObject elem = (IHmiObject)list[i];
                if (elem != null && elem.Handle == hmiHandle)
                {
                    // Setting SelectedItem also raises SelectedIndexChanged, which is already
                    // attached, so the handler sets actObj from the name as well.
                    this.lstBox.SelectedItem = elem.Name;
                    this.actObj = (HmiObject)list[i];
                }
            }
        }

        void SetValueToScreenItem()
        {
            // Writes through a chain: the instance as IComponent, its Site as IUtahSite, and that
            // site's HmiObject as IPropertyTable, indexed by the edited property's name; if any
            // link is missing nothing is written, and a null actObj is written as null.
            System.ComponentModel.IComponent comp = this.typeContext.Instance as System.ComponentModel.IComponent;
            if ((object)comp != null)
            {
                IUtahSite site = comp.Site as IUtahSite;
                if (site != null)
                {
                    if (site.HmiObject is IPropertyTable)
                    {
                        ((IPropertyTable)site.HmiObject)[this.typeContext.PropertyDescriptor.Name] = this.actObj;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the same property-table entry that SetValueToScreenItem writes, returning null
        /// when a link is missing or the entry is not an IHmiObject.
        /// </summary>
        IHmiObject GetValueFromScreenItem()
        {
            IHmiObject hmiObject = null;
            System.ComponentModel.IComponent comp = this.typeContext.Instance as System.ComponentModel.IComponent;
            if ((object)comp != null)
            {
                IUtahSite site = comp.Site as IUtahSite;
                if (site != null)
                {
                    if (site.HmiObject is IPropertyTable)
                    {
                        if (((IPropertyTable)site.HmiObject)[this.typeContext.PropertyDescriptor.Name] is IHmiObject)
                        {
                            hmiObject = (IHmiObject)((IPropertyTable)site.HmiObject)[this.typeContext.PropertyDescriptor.Name];
                        }
                    }
                }
            }
            return hmiObject;
        }


        void EnumerateValues(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return;
            }

            // Looks up the text-list manager in the manager host by its key; without that manager,
            // list and the box are left as they are.
            IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
            HmiObjectManager objM = managerHost[".Text.HmiTextList"] as HmiObjectManager;

            if (objM == null)
            {
                return;
            }

            MemberSelector membSel = Selector.Create("ListType='TextList'", null);
            IList objs = Siemens.Welrator.Hmi.Utah.Common.Base.DAHelper.LoadObjects(objM, membSel);
            // LoadObjects may return any IList: an ArrayList is used as is, any other list is
            // copied, and null becomes an empty list, so list is never null afterwards.
            this.list = objs as ArrayList;
            if (list == null)
            {
                this.list = objs != null ? new ArrayList(objs) : new ArrayList();
            }

            lstBox.Items.Clear();

            if (list != null && 0 < list.Count)
            {
                using (Graphics g = lstBox.CreateGraphics())
                {
                    Size size = Size.Empty;
                    // The box starts at an empty size, so the first name always sets it; after
                    // that, only a wider name replaces the whole size. Names 80 and 120 pixels
                    // wide leave the box 120 pixels wide and as high as the 120-pixel name.
                    lstBox.Size = Size.Empty;
                    for (int i = 0; i < list.Count; i++)
                    {
                        IHmiObject m = (IHmiObject)list[i];
                        lstBox.Items.Add(m.Name);
                        // format name of the text list and resize the dropdown window
                        size = g.MeasureString(m.Name, lstBox.Font).ToSize();
                        if (size.Width > lstBox.Size.Width)
                        {
                            lstBox.Size = size;
                        }
                    }
                }
            }
        }

        IWindowsFormsEditorService edSvc;

        private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Maps the selected name string back to the first object in list whose Name equals it.
            System.Windows.Forms.ListBox lstBox = sender as System.Windows.Forms.ListBox;
            IHmiObject hmiObject = null;
            if (lstBox.SelectedIndex >= 0)
            {
                object selected = null;
                foreach (object item in list)
                {
                    if (item is IHmiObject && object.Equals(((IHmiObject)item).Name, lstBox.SelectedItem))
                    {
                        selected = item;
                        break;
                    }
                }
                if (selected is IHmiObject)
                {
                    hmiObject = (IHmiObject)selected;
                }
                else
                {
                    // A name with no matching object clears actObj; if SelectedIndex is below
                    // zero, actObj keeps its previous value.
                    this.actObj = null;
                }
            }
            if ((object)hmiObject != null)
            {
                this.actObj = (HmiObject)hmiObject;
            }
        }
    }
}
