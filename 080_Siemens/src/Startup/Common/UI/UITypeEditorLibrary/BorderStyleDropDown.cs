/*
 * Builds the drop-down editor for a line or border property of a designer component. An int
 * property gets a one-line text box; any other property type is listed as its enum values, each
 * with an icon and resource text. The constructor resolves the real property name, reads the
 * current value, filters the allowed values and sizes the control to its content. A pick is
 * written to the inherited selectedObject: either a click in the list, or Enter in the text box
 * when GetValue accepts the text. CloseDropDown follows either way. Icons are cached in a static
 * table that all instances share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Startup.Common.UI.UITypeEditorLibrary
{
    public class BorderStyleDropDown : TemplateUIEditorControl
    {
        /// <summary>
        /// Current value of the edited property, read once in the constructor. The text box path
        /// overwrites it with the accepted text.
        /// </summary>
        private object theValue;

        /// <summary>
        /// Created lazily by GetResImage or GetResString from the first type passed in, then reused
        /// for every later lookup by this instance.
        /// </summary>
        private System.Resources.ResourceManager manager;

        /// <summary>
        /// Shared by all instances. Keys join the type's full name and the resource id, and null
        /// results are stored as well, so a missing icon is looked up only once.
        /// </summary>
        private static IDictionary<string, Image> ImageResourceTable = new Dictionary<string, Image>(64);

        /// <summary>
        /// Last text sent to SetAutotestInfo, so that UpdateTestInfo calls it only when the
        /// selection really changes.
        /// </summary>
        private string lastTestInfo;

        private TextBox box;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView listView;

        /// <summary>
        /// True from the start of the constructor until Dispose runs; read through IsInAction.
        /// </summary>
        private bool inAction;

        /// <summary>
        /// Set by GetValue to the descriptor it found, or to null when the property is missing.
        /// </summary>
        private PropertyDescriptor thePropDescriptor;

        private IComponent component;

        public virtual bool IsInAction
        {
            get { return inAction; }
        }

        public BorderStyleDropDown(IContext context, ITypeDescriptorContext descriptorContext, IComponent comp,
            string property, string attributeName)
        {
            inAction = true;

            this.context = context;
            this.deviceProxy = DeviceProxy;
            component = comp;
            ModifyProperty = "ModificationOfLineProperties";

            SuspendLayout();

            // May replace property with a name taken from the component's
            // ColorPropertyNamesAttribute, so the editor can read and write a different property
            // than the one it was opened for.
            GetPropertyName(comp, ref property, attributeName);

            // set the property name
            this.propertyName = property;
            this.attributeName = attributeName;
            // Get the value that this guy is pointing to
            PropertyDescriptorCollection pdc =
                TypeDescriptor.GetProperties(comp, new Attribute[] { BrowsableAttribute.Yes, ReadOnlyAttribute.No });
            PropertyDescriptor prop = pdc[property];
            if (prop != null && comp != null)
            {
                Type t = prop.PropertyType;
                // and a list view or a textbox depending on what type it is
                theValue = prop.GetValue(comp);
                TypeConverter cvt = TypeDescriptor.GetConverter(t);

                // Int properties are edited as text, formatted through the type's converter when
                // that converter can produce a string.
                if (t == typeof(int))
                {
                    string boxText;
                    if (cvt != null && cvt.CanConvertTo(descriptorContext, typeof(string)))
                    {
                        boxText = cvt.ConvertToString(descriptorContext, theValue);
                    }
                    else
                    {
                        boxText = theValue.ToString();
                    }

                    this.box = new TextBox();
                    this.box.Font = FontGenerator.GenerateFont("Microsoft Sans Serif", 10f);
                    this.box.BorderStyle = BorderStyle.None;
                    this.box.Text = boxText;
                    // The whole control takes the text box size of 100 by 17.
                    this.box.Size = new Size(100, 17);
                    this.box.AcceptsReturn = true;
                    this.box.KeyDown += TextBox_KeyDown;
                    Controls.Add(this.box);
                    Size = box.Size;
                }
                else
                {
                    // Stays null when there is no RangeAttribute or when it lists no objects; in
                    // that case this filter drops nothing.
                    HashSet<Object> validObjects = null;
                    var range = prop.Attributes[typeof(RangeAttribute)] as RangeAttribute;
                    if (range != null)
                    {
                        var objects = range.ValidObjects;
                        if (objects != null)
                        {
                            validObjects = new HashSet<Object>(objects.Length);
                            foreach (var obj in objects)
                            {
                                validObjects.Add(obj);
                            }
                        }
                    }

                    FieldInfo[] fieldInfos = t.GetFields();
                    // Add all of the values that this guy can be set to and their description
                    listView = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView();
                    var imageList = new System.Windows.Forms.ImageList();
                    imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
                    imageList.ImageSize = new System.Drawing.Size(16, 16);
                    listView.SetAutotestId("fa807401-21a8-4d79-822a-ec35ac67683c");
                    listView.Name = prop.Name;
                    listView.AccessibleName = prop.DisplayName;
                    listView.FullRowSelect = true;
                    listView.HeaderStyle = ColumnHeaderStyle.None;
                    listView.View = System.Windows.Forms.View.Details;
                    listView.BorderStyle = BorderStyle.None;
                    listView.Scrollable = false;

                    // A device proxy reached through the component's site adds a second filter:
                    // values it rejects for this property name are left out.
                    IHmiDeviceProxy hmiDeviceProxy = null;
                    if (comp != null)
                    {
                        var utahSite = comp.Site as IUtahSite;
                        if (utahSite != null && utahSite.HmiObject != null)
                        {
                            hmiDeviceProxy = utahSite.HmiObject.Proxy as IHmiDeviceProxy;
                        }
                    }

                    int maxWidth = 0;
                    int itemHeight = 0;
                    int itemCounter = 0;
                    // Index of the item whose value equals the current value, or -1 when none
                    // does.
                    int selectedItem = -1;
                    string lastValue = string.Empty;
                    foreach (object o in Enum.GetValues(t))
                    {
                        if (validObjects != null && !validObjects.Contains(o))
                        {
                            continue;
                        }

                        if (hmiDeviceProxy != null && !hmiDeviceProxy.IsValid(prop.Name, o))
                        {
                            continue;
                        }

                        lastValue = o.ToString();
                        // Icons are looked up under "btm_" plus the enum name. A blank 16 by 16
                        // bitmap replaces a missing icon, so image indexes stay in step with
                        // itemCounter.
                        Image img = GetResImage(t, "btm_" + lastValue);
                        if (img == null)
                        {
                            img = new Bitmap(16, 16);
                        }

                        // The image size grows to fit the largest icon seen so far and never drops
                        // below 16 by 16.
                        imageList.ImageSize =
                            new System.Drawing.Size(Math.Max(imageList.ImageSize.Width, img.Width),
                                Math.Max(imageList.ImageSize.Height, img.Height));
                        imageList.Images.Add(img);
                        string resString = GetResString(t, lastValue);
                        var newItem = new ListViewItem(resString, itemCounter);
                        newItem.Tag = o;
                        listView.Items.Add(newItem);
                        // Values are compared as ints, so an enum value matches the current value
                        // by its number, not by its name.
                        if (Convert.ToInt32(theValue) == Convert.ToInt32(o))
                        {
                            selectedItem = itemCounter;
                        }

                        itemCounter++;

                        // Each item adds the taller of its text and its icon, plus 3 pixels, to
                        // the total height, while the width tracks the widest text. For example,
                        // text 13 pixels high with a 16 pixel icon adds 19.
                        using (Graphics graphics = listView.CreateGraphics())
                        {
                            Size expectedSize = graphics.MeasureString(resString, listView.Font).ToSize();
                            if (expectedSize.Width > maxWidth)
                            {
                                maxWidth = expectedSize.Width;
                            }

                            itemHeight += Math.Max(expectedSize.Height, img.Height) + 3;
                        }
                    }

                    // Highlights, focuses and scrolls to the item for the current value when one
                    // was found.
                    if (selectedItem != -1 && selectedItem < listView.Items.Count)
                    {
                        listView.Items[selectedItem].EnsureVisible();
                        listView.Items[selectedItem].Selected = true;
                        listView.Items[selectedItem].Focused = true;
                        // Records the preselected value; UpdateTestInfo replaces it on the next
                        // selection change.
                        listView.SetAutotestInfo(listView.Items[selectedItem].Tag.ToString());
                        lastTestInfo = listView.Items[selectedItem].Tag.ToString();
                    }

                    // Width is the widest text plus the icon width plus 5, for example 80 + 16 + 5
                    // = 101. With no items the list stays 50 wide and its height falls back to 20.
                    var width = 50;
                    if (maxWidth > 0)
                    {
                        width = maxWidth + imageList.ImageSize.Width + 5;
                    }

                    int height = itemHeight;
                    if (height == 0)
                    {
                        height = 20;
                    }

                    // Scrolling is off, so the list is sized to show every item at once.
                    listView.Size = new Size(width, height);
                    listView.SmallImageList = imageList;

                    // set the column width
                    listView.Columns.Add(string.Empty, listView.Size.Width);
                    listView.KeyDown += ListView_KeyDown;
                    listView.SelectedIndexChanged += ListView_SelectedIndexChanged;
                    // Only a click copies the chosen item into selectedObject; the Enter key
                    // handler just closes the drop-down.
                    listView.Click += ListValueChanged;
                    Controls.Add(listView);
                    Size = listView.Size;
                }
            }

            ResumeLayout(false);
        }

        /// <summary>
        /// Reads the property named attributeName from the component type's
        /// ColorPropertyNamesAttribute. When that yields a non-empty string, the string replaces
        /// property; otherwise property is left as passed in.
        /// </summary>
        private void GetPropertyName(IComponent component, ref string property, string attributeName)
        {
            var attribute = (ColorPropertyNamesAttribute)Attribute.GetCustomAttribute(component.GetType(),
                typeof(ColorPropertyNamesAttribute));
            if (attribute != null)
            {
                PropertyDescriptor properties = TypeDescriptor.GetProperties(attribute)[attributeName];
                if (properties != null)
                {
                    var propertyName = ((string)properties.GetValue(attribute));
                    if (propertyName != null && propertyName != string.Empty && propertyName != string.Empty)
                    {
                        property = propertyName;
                    }
                }
            }
        }

        /// <summary>
        /// Takes a boxed int directly and otherwise parses the value's text. On a failed parse,
        /// int.TryParse leaves realVal at 0 and the method returns false.
        /// </summary>
        private bool ConvertToInt(object val, out int realVal)
        {
            realVal = -1;
            if (val is int)
            {
                realVal = (int)val;
                return true;
            }
            else
            {
                return int.TryParse(val.ToString(), out realVal);
            }
        }

        /// <summary>
        /// Returns the checked int when it is in the device range, and null when the property is
        /// missing, the value is null, the value is not numeric or the number is out of range.
        /// </summary>
        private object GetValue(IComponent c, string property, string attributeName, object currentValue)
        {
            // propertyName gets the name as passed, before GetPropertyName may substitute another
            // name in the local copy.
            propertyName = property;
            thePropDescriptor = null;

            PropertyDescriptor prop;

            object val = currentValue;
            IComponent comp = c;

            GetPropertyName(c, ref property, attributeName);
            PropertyDescriptorCollection pdc =
                TypeDescriptor.GetProperties(c, new Attribute[] { BrowsableAttribute.Yes, ReadOnlyAttribute.No });
            prop = pdc[property];
            if (prop != null)
            {
                thePropDescriptor = prop;
                // Check if this is a good value
                if (val != null)
                {
                    int realVal;
                    if (ConvertToInt(val, out realVal))
                    {
                        // -1 means "no bound"; a bound that stays -1 switches off the range check.
                        int maximumValue = -1;
                        int minimumValue = -1;

                        if (comp.Site is IUtahSite)
                        {
                            IHmiObject hmiObject = ((IUtahSite)comp.Site).HmiObject;
                            if (hmiObject != null)
                            {
                                IHmiDeviceProxy hmiDeviceProxy = null;
                                hmiDeviceProxy = hmiObject.Proxy as IHmiDeviceProxy;
                                if (hmiDeviceProxy != null)
                                {
                                    // Bounds come from the device proxy for this property and are
                                    // converted to int when present.
                                    IRangeAttribute deviceRanges = hmiDeviceProxy.GetRangeValues(property);
                                    var maxObj = deviceRanges?.MaxValue;
                                    var minObj = deviceRanges?.MinValue;

                                    if (maxObj != null)
                                    {
                                        ConvertToInt(maxObj, out maximumValue);
                                    }

                                    if (minObj != null)
                                    {
                                        ConvertToInt(minObj, out minimumValue);
                                    }
                                }
                            }
                        }

                        // check that it is in the correct range if the ranges were set
                        if (maximumValue == -1 || minimumValue == -1 || (maximumValue != -1 && minimumValue != -1 && realVal <= maximumValue && realVal >= minimumValue))
                        {
                            return realVal;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Enter keeps the text only when GetValue accepts it; either way the drop-down closes and
        /// the text box is disposed. Escape closes and disposes without changing the value.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            var textbox = sender as TextBox;

            if (e.KeyCode == Keys.Enter)
            {
                var test = textbox.Text;
                var test2 = GetValue(component, propertyName, attributeName, test);

                if (test2 != null)
                {
                    // The raw text, not the parsed int, is stored as the new value.
                    theValue = textbox.Text;
                    selectedObject = textbox.Text;
                }
                CloseDropDown();
                textbox.Dispose();
                return;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                CloseDropDown();
                textbox.Dispose();
            }
        }

        /// <summary>
        /// Unhooks the handlers wired in the constructor and clears the in-action flag before the
        /// base disposal runs.
        /// </summary>
        protected override void Dispose(bool dispose)
        {
            if (box != null)
            {
                box.KeyDown -= TextBox_KeyDown;
            }

            if (listView != null)
            {
                listView.KeyDown -= ListView_KeyDown;
                listView.Click -= ListValueChanged;
                listView.SelectedIndexChanged -= ListView_SelectedIndexChanged;
            }

            inAction = false;
            base.Dispose(dispose);
        }

        /// <summary>
        /// Returns the icon for id from the resource manager for t. It returns null when the
        /// manager cannot be created or the lookup fails; exceptions first go through
        /// CheckRethrowGlobalExceptions and are then logged.
        /// </summary>
        private Image GetResImage(Type t, string id)
        {
            if (manager == null)
            {
                try
                {
                    manager = UtahApplication.CachedResourceManager(t);
                }
                catch (SystemException e)
                {
                    TemplateUIEditorHost.CheckRethrowGlobalExceptions(this, e);
                    ErrorService.AddMessageToLogFile(this, e);
                    return null;
                }
            }

            // For example, type full name "N.T" and id "btm_Dash" give the key "N.Tbtm_Dash".
            string key = t.FullName + id;
            Image value;
            if (!ImageResourceTable.TryGetValue(key, out value))
            {
                try
                {
                    value = manager.GetObject(id) as Image;
                }
                catch (SystemException e)
                {
                    TemplateUIEditorHost.CheckRethrowGlobalExceptions(this, e);
                    ErrorService.AddMessageToLogFile(this, e);
                }

                // The entry is added even when value is null, so a failed lookup is not retried.
                ImageResourceTable.Add(key, value);
            }

            return value;
        }

        /// <summary>
        /// Returns the localized text for id, or id itself when the manager cannot be created or
        /// the string lookup throws. Unlike GetResImage, the lookup step here catches any
        /// Exception.
        /// </summary>
        private string GetResString(Type t, string id)
        {
            if (manager == null)
            {
                try
                {
                    manager = UtahApplication.CachedResourceManager(t);
                }
                catch (SystemException e)
                {
                    TemplateUIEditorHost.CheckRethrowGlobalExceptions(this, e);
                    ErrorService.AddMessageToLogFile(this, e);
                    return id;
                }
            }

            try
            {
                return manager.GetString(id);
            }
            catch (Exception e)
            {
                TemplateUIEditorHost.CheckRethrowGlobalExceptions(this, e);
                ErrorService.AddMessageToLogFile(this, e);
                return id;
            }
        }

        /// <summary>
        /// Sends the selected item's Tag text to SetAutotestInfo only when it differs from
        /// lastTestInfo. A failed cast or another system exception is logged, not thrown.
        /// </summary>
        private void UpdateTestInfo(object listObj)
        {
            try
            {
                var tmpListView = (Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView)listObj;
                if (tmpListView.SelectedItems.Count > 0 && tmpListView.SelectedItems[0] != null)
                {
                    if (tmpListView.SelectedItems[0].Tag != null)
                    {
                        string s = tmpListView.SelectedItems[0].Tag.ToString();
                        if (s != lastTestInfo)
                        {
                            tmpListView.SetAutotestInfo(s);
                            lastTestInfo = s;
                        }
                    }
                }
            }
            catch (SystemException e)
            {
                ErrorService.AddMessageToLogFile(this, e);
            }
        }

        private void ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTestInfo(sender);
        }

        /// <summary>
        /// Enter closes the drop-down without copying the selection into selectedObject.
        /// </summary>
        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                CloseDropDown();
            }
        }

        /// <summary>
        /// Takes the Tag of the first selected item as the new value when there is one. The
        /// drop-down closes even when nothing is selected, leaving selectedObject as it was.
        /// </summary>
        private void ListValueChanged(object sender, EventArgs e)
        {
            if (listView.SelectedItems?.Count > 0)
            {
                object val = listView.SelectedItems[0]?.Tag;
                if (val != null)
                {
                    selectedObject = val;
                }
            }

            CloseDropDown();
        }
    }
}
