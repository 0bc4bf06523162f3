/*
 * Drop-down editor for enum-typed properties. EditValue builds a list box of the enum's members,
 * keeping only those allowed by an optional RangeAttribute on the property and, when one is found,
 * by the device proxy's IsValid check. Each member is labelled with text from the enum's
 * resources, falling back to the instance type's resources and then to the raw member name. The
 * list is shown through IWindowsFormsEditorService, and the key of the selected item is returned.
 * Clicking an item or pressing Enter closes the drop-down, while SelectedIndexChanged keeps the
 * autotest info in step with the selection. Failures are logged to ErrorService and the original
 * value is returned. KeyValueListBoxItem pairs each enum value with its display text.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ListBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Editor for enum types
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class UIEnumComboEditor : HmiUITypeEditor
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the UIEnumComboEditor.
        /// </summary>
        public UIEnumComboEditor()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Opens a list box, which shows each item in the data source
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {            
            // The list is sorted by display text unless the property carries UnsortedEnumDisplay,
            // in which case it keeps the order of Enum.GetValues.
            bool sortable = true;
            Type refType = null;

            // For a null value the declared property type is used, so the members can still be
            // listed.
            if (value != null)
                refType = value.GetType();
            else
                refType = context.PropertyDescriptor.PropertyType;

            // The context is stored in the inherited typeContext field for the rest of the edit.
            this.typeContext = context;

            try
            {
                if (context != null && context.Instance != null && provider != null)
                {
                    edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                    PropertyDescriptor descriptor = context.PropertyDescriptor;

                    // This is reset on every call, so a RangeAttribute from a previously edited
                    // property cannot filter this one.
                    allowedEnumValues = null;

                    if (descriptor != null)
                    {
                        // Retrieve the attributes of the TFT
                        RangeAttribute range = descriptor.Attributes[typeof(RangeAttribute)] as RangeAttribute;
                        // Check whether attributes exist
                        if (range != null)
                        {
                            // Save the values the user is allowed to use
                            this.allowedEnumValues = (object[])range.ValidObjects;
                        }

                        // Check if enumeration should be shown unsorted
                        if (descriptor.Attributes[typeof(UnsortedEnumDisplay)] is UnsortedEnumDisplay)
                            sortable = false;
                    }

                    // Call the editing part only if there exist a editor service and a resource file path
                    ResourceManager rm =
                        new ResourceManager(refType.FullName, refType.Assembly);

                    // Without an editor service no list is shown and the value comes back
                    // unchanged.
                    if (edSvc != null && rm != null)
                    {
                        // Non-enum types fall through and are returned unchanged.
                        if (refType.IsEnum)
                        {
                            IHmiDeviceProxy deviceProxy = null;

                            //
                            // Create the list box
                            //
                            ListBox listBox = new ListBox();
                            listBox.SelectionMode = SelectionMode.One;
                            listBox.Sorted = sortable;
                            listBox.BorderStyle = BorderStyle.None;
                            listBox.SetAutotestId("bbed20bc-e237-4dc0-aa61-e223057c1392");

                            //look only for IHmiObject
                            IHmiObject hmiObject = context.Instance as IHmiObject;
                            
                            // When the instance is not an IHmiObject, the HMI object is taken from
                            // the component's IUtahSite if it has one.
                            if(hmiObject == null)
                            {
                                IComponent component2 = context.Instance as IComponent;

                                if(component2 != null)
                                {
                                    if(component2.Site is IUtahSite)
                                    {
                                        hmiObject = ((IUtahSite)(component2.Site)).HmiObject;
                                    }
                                }
                            }

                            // get deviceProxy from hmiObject
                            if(hmiObject != null)
                            {
                                // The device proxy drives the per-value filter further down. If it
                                // stays null, every allowed member is listed.
                                deviceProxy = hmiObject.Proxy as IHmiDeviceProxy;
                                // for the case, there is no IHmiObject, try to get the deviceProxy via the Site a second time
                                if (deviceProxy == null && context.Instance is IComponent)
                                {
                                  // A second attempt goes through the site of the instance when
                                  // the HMI object's proxy is not a device proxy.
                                  IUtahSite utahSite = ((IComponent) context.Instance).Site as IUtahSite;
                                  if (utahSite != null && utahSite.HmiObject != null)
                                  {
                                    deviceProxy = utahSite.HmiObject.Proxy as IHmiDeviceProxy;
                                  }
                                }
                            }
                            else if(context.Instance is IComponent)
                            {
                                IUtahSite utahSite = ((IComponent)context.Instance).Site as IUtahSite;
                                if(utahSite != null && utahSite.HmiObject != null)
                                {
                                    deviceProxy = utahSite.HmiObject.Proxy as IHmiDeviceProxy;
                                }
                            }

                            // Add an event handler, which fires after a key was pressed.
                            listBox.KeyDown += ListBox_KeyDown;
                            // Add an Event handler, which fires after a list item was selected.
                            listBox.SelectedIndexChanged += ListBox_SelectedIndexChanged;

                            // Graphics of the list box are used to measure each label, so the list
                            // can be sized to its widest entry.
                            using (Graphics g = listBox.CreateGraphics())
                            {
                                int maxWidth = 0;
                                // This holds the item equal to the current value so it can be
                                // preselected once the list is filled.
                                KeyValueListBoxItem fieldFound = null;
                                string name = "";
                                string displayText = "";
                                Array enumValues = Enum.GetValues(refType);
                                // It is created lazily on the first failed lookup in the enum's
                                // resources and reused for later members.
                                ResourceManager noEnumResources = null;

                                // Fill the list box
                                for (int i = 0; i < enumValues.Length; i++)
                                {
                                    // Members excluded by the RangeAttribute are skipped before
                                    // any resource lookup.
                                    if (IsEnumValueAllowed(enumValues.GetValue(i)))
                                    {
                                        name = Enum.GetName(refType, enumValues.GetValue(i));
                                        try
                                        {
                                            // The resource key is the member name. A missing key
                                            // gives a null label, and such a member is left out
                                            // further down.
                                            displayText = rm.GetString(name);
                                        }
                                        catch (System.StackOverflowException)
                                        {
                                            // Stack overflow and out-of-memory are rethrown so the
                                            // general catch below does not swallow them.
                                            throw;
                                        }
                                        catch (OutOfMemoryException)
                                        {
                                            throw;
                                        }
                                        catch (Exception)
                                        {
                                            // The fallback lookup uses resources named after the
                                            // instance's own type.
                                            try
                                            {
                                                // for the case element has its own resources
                                                if( noEnumResources == null && context.Instance != null)
                                                    noEnumResources = new ResourceManager(context.Instance.GetType());

                                                // If the instance is null, noEnumResources stays
                                                // null, and the resulting exception is handled by
                                                // the catch below like any other lookup failure.
                                                displayText = noEnumResources.GetString(name);
                                            }
                                            catch(Exception ex)
                                            {
                                                ErrorService.AddMessage(this,
                                                                OutputChannels.CHANNEL_MESSAGE_WINDOW,
                                                                0,
                                                                MessageLevels.Low,
                                                                "",
                                                                "",
                                                                ex,"",
                                                                null,
                                                                null
                                                               );
                                                // After logging, the raw member name is shown, for
                                                // example "Red" for a member Red.
                                                displayText = name;
                                            }
                                        }

                                        // do not add NULL-entries.
                                        // NULL-Entries can be caused by e.g. access rights (e.g. for exe/Edition).
                                        // if the value cannot be accessed there is no need to add this value.
                                        // if the item is read-only it's already validated
                                        if (displayText != null)
                                        {
                                            // With a device proxy, each value must pass IsValid
                                            // for the inherited PropertyName, so a device can hide
                                            // values it does not support.
                                            if ((deviceProxy == null) || deviceProxy.IsValid(this.PropertyName, enumValues.GetValue(i)))
                                            {
                                                // maxWidth keeps the pixel width of the widest label
                                                // seen so far.
                                                maxWidth = Math.Max(g.MeasureString(displayText, listBox.Font).ToSize().Width,
                                                                    maxWidth);

                                                object iValue = enumValues.GetValue(i);

                                                // Check whether the object has the same value as the object to edit
                                                if (iValue.Equals(value))
                                                {
                                                    // The matching item is remembered for preselection,
                                                    // and its name is recorded as autotest info.
                                                    // lastTestInfo stops UpdateTestInfo from setting the
                                                    // same name again.
                                                    fieldFound = new KeyValueListBoxItem(iValue, displayText);

                                                    listBox.Items.Add(fieldFound);

                                                    listBox.SetAutotestInfo(name);
                                                    lastTestInfo = name;
                                                }
                                                else
                                                {
                                                    listBox.Items.Add(new KeyValueListBoxItem(iValue, displayText));
                                                }
                                            }
                                        }
                                    }
                                }

                                // Width comes from the widest label; the border width is added on
                                // the next line.
                                listBox.Width = maxWidth;
                                // At most five rows are shown, plus one extra row height minus a
                                // pixel. With ItemHeight 13 and 8 items this gives 13*5+13-1=77;
                                // with 2 items it gives 13*2+12=38.
                                listBox.Height = listBox.ItemHeight * Math.Min(listBox.Items.Count, 5) + listBox.ItemHeight - 1;

                                // Add the width of the border
                                listBox.Width = listBox.Width + (listBox.Width - listBox.ClientSize.Width);

                                // Set the event handler only if it is item click
                                listBox.Click += ValueChanged;

                                // Preselecting raises SelectedIndexChanged, which is already
                                // wired, so the autotest info is updated again.
                                if (fieldFound != null)
                                {
                                    listBox.SelectedItem = fieldFound;
                                }

                                // DropDownControl returns only once the drop-down has been closed
                                // by a click, by Enter or by losing focus.
                                edSvc.DropDownControl(listBox);

                                // The key of whatever is selected at close is returned, including
                                // a selection made with the arrow keys. With no selection the
                                // original value is kept.
                                if (listBox.SelectedItem != null)
                                {
                                    value = ((KeyValueListBoxItem)listBox.SelectedItem).Key;
                                }
                            }

                            // Remove handler
                            listBox.KeyDown -= ListBox_KeyDown;
                            // Remove Handler
                            listBox.SelectedIndexChanged -= ListBox_SelectedIndexChanged;
                            // Remove handler
                            listBox.Click -= ValueChanged;
                            // Handlers are detached and the list is disposed; each EditValue call
                            // builds a fresh list.
                            listBox.Dispose();
                        }
                    }
                }
            }
            catch (ArgumentException aex)
            {
                // Every failure, whether from the resource manager, casts or the drop-down, is
                // logged at low level to the message window. The method then returns the value as
                // it stood when the failure happened.
                ErrorService.AddMessage(this,
                                OutputChannels.CHANNEL_MESSAGE_WINDOW,
                                0,
                                MessageLevels.Low,
                                "",
                                "",
                                aex,"",
                                null,
                                null
                               );
            }
            catch (InvalidCastException iex)
            {
                ErrorService.AddMessage(this,
                                OutputChannels.CHANNEL_MESSAGE_WINDOW,
                                0,
                                MessageLevels.Low,
                                "",
                                "",
                                iex, "",
                                null,
                                null
                               );
            }
            catch (MissingManifestResourceException mmrex)
            {
                ErrorService.AddMessage(this,
                                OutputChannels.CHANNEL_MESSAGE_WINDOW,
                                0,
                                MessageLevels.Low,
                                "",
                                "",
                                mmrex, "",
                                null,
                                null
                               );
            }
            catch (InvalidOperationException ioex)
            {
                ErrorService.AddMessage(this,
                                OutputChannels.CHANNEL_MESSAGE_WINDOW,
                                0,
                                MessageLevels.Low,
                                "",
                                "",
                                ioex, "",
                                null,
                                null
                               );
            }
            catch (Exception ex)
            {
                ErrorService.AddMessage(this,
                                OutputChannels.CHANNEL_MESSAGE_WINDOW,
                                0,
                                MessageLevels.Low,
                                "",
                                "",
                                ex, "",
                                null,
                                null
                               );
            }
            
            // This is either the selected key or the value passed in.
            return value;
        }

        /// <summary>
        /// With no RangeAttribute every value is allowed. Otherwise the value must Equal one of the
        /// ValidObjects, found by linear search. The method is virtual so subclasses can apply
        /// their own filter.
        /// </summary>
        protected internal virtual bool IsEnumValueAllowed(object val)
        {
            bool isValid = false;

            if (this.allowedEnumValues != null)
            {
                for (int i = 0; i < this.allowedEnumValues.Length; ++i)
                {
                    if (this.allowedEnumValues.GetValue(i).Equals(val))
                    {
                        isValid = true;
                        break;
                    }
                }
            }
            else
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Updates the test information for the selected value.
        /// </summary>
        /// <param name="listObj">The list object.</param>
        protected void UpdateTestInfo(object listObj)
        {
            try
            {
                // A sender that is not this ListBox type throws here and ends up in the catch
                // below.
                ListBox thisListBox = (ListBox)listObj;
                if (thisListBox.SelectedItem != null)
                {
                    object value = ((KeyValueListBoxItem)thisListBox.SelectedItem).Key;
                    // The name is resolved from the key's own type, so this works for any enum.
                    string name = Enum.GetName(value.GetType(), value);

                    // Autotest info is only rewritten when the selected name actually changes.
                    if (name != this.lastTestInfo)
                    {
                        thisListBox.SetAutotestInfo(name);
                        this.lastTestInfo = name;
                    }
                }
            }
            catch
            {
                // Any failure only triggers an assert, which has no effect in release builds.
                Debug.Assert(false, "UpdateTestInfo have to be called with a List <sender> as parameter");
            }
        }
        #endregion

        #region Control Events

        /// <summary>
        /// Ensures that the right information is set to the controls
        /// </summary>
        /// <param name="sender">Object which invokes this event</param>
        /// <param name="e">ObjectEvent</param>
        public void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keyboard and mouse selection both pass through here, so the autotest info tracks the
            // current item.
            UpdateTestInfo(sender);
        }

        #region Key Events
        /// <summary>
        /// Closes the dropdown list with the ENTER key
        /// </summary>
        public void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter closes the list. The current selection stays, so EditValue returns it.
            if (e.KeyCode == Keys.Enter)
            {
                if (edSvc != null)
                {
                    edSvc.CloseDropDown();
                }
            }
        }
        #endregion Key Events
        #endregion Control Events

        #region IHmiUITypeEditor Members

        /// <summary>
        /// Ensures that the Dropdown List is available
        /// </summary>
        /// <param name="context">Type descriptor context</param>
        /// <returns>UITypeEditorEditStyle</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // With a live instance the grid offers the drop-down; otherwise the base class
            // decides.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown | UITypeEditorEditStyle.Modal;
            }
            
            return base.GetEditStyle(context);
        }

        #endregion

        /// <summary>
        /// Closes the dropdown after an item was clicked
        /// </summary>
        /// <param name="sender">Object which invokes this event</param>
        /// <param name="e">ObjectEvent</param>
        protected void ValueChanged(object sender, EventArgs e)
        {
            // The click has already selected the item, so closing here makes EditValue return that
            // item's key.
            if (edSvc != null)
                edSvc.CloseDropDown();
        }
        
        #region Variables

        /// <summary>
        /// Service for the Editor
        /// </summary>
        protected IWindowsFormsEditorService edSvc = null;
        /// <summary>
        /// Store text of the last Enum value displayed
        /// </summary>
        protected string lastTestInfo = null;
        
        /// <summary>
        /// Valid values for the enum
        /// </summary>
        private Array allowedEnumValues = null;
        #endregion
    }

    /// <summary>
    /// Class KeyValueListBoxItem
    /// </summary>
    public class KeyValueListBoxItem
    {
        #region Variables

        /// <summary>
        /// Key
        /// </summary>
        private Object myKey = null;
        /// <summary>
        /// Text for the display
        /// </summary>
        private String myText = null;

        #endregion

        #region Construktion

        /// <summary>
        /// Initializes a new instance of the KeyValueListBoxItem.
        /// </summary>
        /// <param name="key">Object</param>
        /// <param name="text">Text</param>
        public KeyValueListBoxItem(Object key, String text)
        {
            // The key is stored as given; for enum lists it is the boxed enum value.
            myKey = key;
            // A null text becomes empty, so ToString never returns null.
            if (text != null)
            {
                myText = text;
            }
            else
            {
                myText = String.Empty;
            }
        }

        #endregion

        #region Get/Set

        /// <summary>
        /// Set or get the key
        /// </summary>
        public Object Key
        {
            get
            {
                return myKey;
            }
            set
            {
                this.myKey = value;
            }
        }

        /// <summary>
        /// Set or get the displayed text
        /// </summary>
        public String DisplayText
        {
            get
            {
                return myText;
            }
            set
            {
                this.myText = value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Mask for ToString() overloading
        /// </summary>
        /// <returns>String</returns>
        public override String ToString()
        {
            // The list box displays items through ToString, so the user sees the localized label
            // while Key holds the value.
            return myText;
        }
        #endregion
    }
}
