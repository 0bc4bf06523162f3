/*
 * Lets a screen item pick one of the device's image lists from a drop-down list box. EditValue
 * needs an editor service and a global selection service. It loads the image lists from the
 * '.Text.HmiImageList' object manager into both the list field and the box, preselects the object
 * stored in the item's property table, and blocks until the drop-down closes. The choice travels
 * through actObj and is written straight into the property table, so EditValue returns the
 * unchanged value. Every exception during editing is caught and logged as critical.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

using Siemens.Welrator.Hmi.Utah.Common.Base;

using ListBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox;

#region CLASSES
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{

    /// <summary>
    /// Handles editing of an imagelist property from GraphicsImageList of HMI device
    /// </summary>
    public class UIImageListEditor : HmiUITypeEditor
    {
        #region PRIVATE VARIABLES
        /// <summary>
        /// Held so the key and click handlers can close the drop-down.
        /// </summary>
        private IWindowsFormsEditorService edSvc = null;
        /// <summary>
        /// Created on each EditValue call, then disposed and cleared before it returns.
        /// </summary>
        private ListBox lstBox = null;
        /// <summary>
        /// Image list objects in the same order as the list box items, so a box index is also an
        /// index into this list.
        /// </summary>
        private ArrayList list = new ArrayList();
        /// <summary>
        /// The object to write back; set by preselection and by selection changes.
        /// </summary>
        private HmiObject actObj = null;
        #endregion

        #region IMPLEMENTATION OF UITypeEditor
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // typeContext is the base field that SetValueToScreenItem and GetValueFromScreenItem
            // read the instance and property name from, so it is set before anything else.
            typeContext = context;
            try
            {
                if (context != null && context.Instance != null && provider != null)
                {
                    edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                    // The service is requested as IGlobalSelectionService; if it is missing, no
                    // list is shown and the value is returned unchanged.
                    ISelectionService selectionService = (ISelectionService)context.GetService(typeof(IGlobalSelectionService));

                    if (edSvc != null && selectionService != null)
                    {
                        lstBox = new ListBox();

                        lstBox.SelectionMode = SelectionMode.One;
                        // Sorting stays off so the display items line up with the list collection.
                        // Selection by index relies on that alignment.
                        lstBox.Sorted = false;
                        lstBox.BorderStyle = BorderStyle.None;
                        // Handlers are attached before the box is filled and preselected, so
                        // setting SelectedIndex in SelectObjectInListBox already runs
                        // listBox1_SelectedIndexChanged.
                        lstBox.KeyDown += new KeyEventHandler(ListBox_KeyDown);
                        lstBox.Click += new System.EventHandler(this.ValueChanged);
                        lstBox.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
                        lstBox.SetAutotestId("bbed20bc-e237-4dc0-aa61-e223057c1392");
                        try
                        {

                        EnumerateValues(context);

                        // select current object in listbox
                        IHmiObject orgObj = this.GetValueFromScreenItem();
                        // Nothing is preselected when the property holds no IHmiObject.
                        if (orgObj != null)
                        {
                            this.SelectObjectInListBox(orgObj.Handle);
                        }

                        // After EnumerateValues the height is the measured height of the widest
                        // name, so this shows up to five rows; for example, 15 pixels and eight
                        // lists give 75, and no lists give 0.
                        lstBox.Height = lstBox.Height * System.Math.Min(lstBox.Items.Count, 5);

                        // Blocks until Click or Return closes the drop-down.
                        edSvc.DropDownControl(lstBox);

                        // Only a selection in the box triggers the write-back; closing with
                        // nothing selected leaves the property untouched.
                        if (lstBox.SelectedItem != null)
                        {
                            // write back the selected value
                            this.SetValueToScreenItem();
                        }
                        }
                        finally
                        {
                        lstBox.KeyDown -= new KeyEventHandler(ListBox_KeyDown);
                        lstBox.Click -= new System.EventHandler(this.ValueChanged);
                        lstBox.SelectedIndexChanged -= new System.EventHandler(this.listBox1_SelectedIndexChanged);
                        // In finally, so the handlers and the list box are released on an exception
                        // too.
                        lstBox.Dispose();
                        lstBox = null;
                        }
                    }
                }
            }
            catch (System.ArgumentException exception)
            {
                // Every catch here logs the exception at critical level on the trace channel, and
                // the value is returned unchanged.
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.TraceSystem, 0, MessageLevels.Critical, "", "", exception, "", null, null);
            }
            catch (System.InvalidCastException exception)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.TraceSystem, 0, MessageLevels.Critical, "", "", exception, "", null, null);
            }
			catch (System.Resources.MissingManifestResourceException exception)
			{
				Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.TraceSystem, 0, MessageLevels.Critical, "", "", exception, "", null, null);
			}
			catch(System.InvalidOperationException exception)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.TraceSystem, 0, MessageLevels.Critical, "", "", exception, "", null, null);
            }
            catch (System.Exception exception)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.TraceSystem, 0, MessageLevels.Critical, "", "", exception, "", null, null);
            }

            return value;                                      // (Value is edited by listBox1_SelectedIndexChanged)
        }

        /// <summary>
        /// Return closes the drop-down and keeps the current selection.
        /// </summary>
        public void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && null != edSvc)
            {     // close dialog
                edSvc.CloseDropDown();
            }
        }


        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            return base.GetEditStyle(context);
        }
        #endregion

        #region EVENT HANDLING
        private void ValueChanged(object sender, System.EventArgs e)
        {
            // Wired to Click, so a mouse choice closes the drop-down immediately.
            if (null != edSvc)
            {
                edSvc.CloseDropDown();
            }
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Select current object in list
        /// </summary>
        private void SelectObjectInListBox(HmiObjectHandle hmiHandle)
        {
            // An empty handle means no image list is assigned, and the box then starts with no
            // selection.
            if (hmiHandle.Equals(HmiObjectHandle.Empty))
            {
                return;
            }
            // The loop does not stop at a match, so with duplicate handles the last match is
            // selected.
            for (int i = 0; i < list.Count; i++)
            {
                IHmiObject obj = (IHmiObject)list[i];
                if (obj != null)
                {
                    if (obj.Handle == hmiHandle)
                    {
                        // This raises SelectedIndexChanged, which already sets actObj; the next
                        // line then sets the same object again.
                        lstBox.SelectedIndex = i;
                        actObj = (HmiObject)list[i];
                    }
                }
            }
        }

        /// <summary>
        /// Set object value back to screen item
        /// </summary>
        private void SetValueToScreenItem()
        {
            // Writes actObj, which may be null, into the site's property table under the edited
            // property's name; components without an IUtahSite whose HmiObject is an
            // IPropertyTable are left alone.
            IComponent component = typeContext.Instance as IComponent;

            if (null != component)
            {
                IUtahSite site = component.Site as IUtahSite;
                if (null != site &&
                    site.HmiObject is IPropertyTable)
                {
                    ((IPropertyTable)(site.HmiObject))[typeContext.PropertyDescriptor.Name] = actObj;
                }
            }
        }

        /// <summary>
        /// Get valid object from component
        /// </summary>
        private IHmiObject GetValueFromScreenItem()
        {
            // Returns null unless the property table entry for the edited property is an
            // IHmiObject.
            IHmiObject imgList = null;
            IComponent component = typeContext.Instance as IComponent;

            if (null != component)
            {
                IUtahSite site = component.Site as IUtahSite;
                if (null != site &&
                    site.HmiObject is IPropertyTable &&
                    ((IPropertyTable)(site.HmiObject))[typeContext.PropertyDescriptor.Name] is IHmiObject)
                {
                    imgList = (IHmiObject)(((IPropertyTable)(site.HmiObject))[typeContext.PropertyDescriptor.Name]);
                }
            }
            return imgList;
        }

        /// <summary>
        /// Enumerates all possible values from underlaying HMI device
        /// </summary>
        private void EnumerateValues(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return;
            }

            // If the IManagerHost has no '.Text.HmiImageList' entry that is an HmiObjectManager,
            // both list and box stay as they are.
            IManagerHost managerSrv = context.GetService(typeof(IManagerHost)) as IManagerHost;
            HmiObjectManager grImageManager = managerSrv[".Text.HmiImageList"] as HmiObjectManager;
            if (grImageManager != null)
            {
                // Only objects matching the selector ListType='ImageList' are loaded.
                MemberSelector selector = Welrator.Hmi.Utah.Common.Base.Selector.Create("ListType='ImageList'", null);
                System.Collections.IList loadedObjects = DAHelper.LoadObjects(grImageManager, selector);
                // An ArrayList result is used directly; any other IList is copied, and null
                // becomes an empty list.
                list = loadedObjects as ArrayList;
                if (list == null)
                {
                    list = (loadedObjects != null ? new ArrayList(loadedObjects) : new ArrayList());
                }

                lstBox.Items.Clear();
                if (list != null && 0 < list.Count)
                {
                    using (Graphics g = lstBox.CreateGraphics())
                    {
                        Size maximumSize = System.Drawing.Size.Empty;

                        // Size starts empty and takes the measured size of each name wider than
                        // all before it, so it ends as the widest name's size; for example, names
                        // measuring 60x15 and 90x15 leave 90x15.
                        lstBox.Size = Size.Empty;
                        for (int i = 0; i < list.Count; ++i)
                        {
                            IHmiObject obj = (IHmiObject)list[i];

                            lstBox.Items.Add(obj.Name);
                            maximumSize = g.MeasureString(obj.Name, lstBox.Font).ToSize();
                            if (maximumSize.Width > lstBox.Size.Width)
                            {
                                lstBox.Size = maximumSize;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SelecetedIndexChanged Handler for all Events.
        /// </summary>
        /// <param name="sender">The caller of the Event.</param>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The new index is mapped into list by position, which relies on the unsorted box
            // mirroring list.
            System.Windows.Forms.ListBox lst = sender as System.Windows.Forms.ListBox;
            IHmiObject idx = null;

            // An index of -1 leaves actObj unchanged, while an entry that is not an IHmiObject
            // clears it.
            if (lst.SelectedIndex >= 0)
            {
                if (list[lst.SelectedIndex] is IHmiObject)
                {
                    idx = (IHmiObject)list[lst.SelectedIndex];
                }
                else
                {
                    actObj = null;
                }
            }
            if (idx != null)
            {
                actObj = (HmiObject)idx;
            }
        }
        #endregion
    }
}
#endregion
