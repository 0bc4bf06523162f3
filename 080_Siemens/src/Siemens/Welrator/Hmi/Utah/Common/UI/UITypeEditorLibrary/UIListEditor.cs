/*
 * Shows a sorted drop-down of the choices that an IObjectPickerItems service supplies for the
 * edited property, and returns the key of the entry the user picks. EditValue gets the service
 * from the edited instance and wraps each choice in a KeyValueListBoxItem, with display text from
 * GetAsString. It preselects the entry whose text equals the current value's text. Return and a
 * click both close the drop-down through the stored editor service. Selecting a CultureInfo entry
 * passes its culture name on as autotest info.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using ListBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIListEditor : HmiUITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Puts the incoming value in the inherited newValue field; this method itself returns
            // only its local value.
            newValue = value;

            // A null value has no type.
            Type valueType = value != null ? value.GetType() : null;

            // GetAsString reads the property's converter through typeContext, so typeContext must
            // be set before any item is converted.
            typeContext = context;

            ObjectPickerItems objPickerItems = null;
            if (typeContext != null && typeContext.Instance != null)
            {
                IObjectPickerItems service = (typeContext.Instance as IServiceProvider).GetService(typeof(IObjectPickerItems)) as IObjectPickerItems;
                if (service != null)
                {
                    objPickerItems = service[typeContext.PropertyDescriptor];
                }

            }
            // Without picker items or a provider, nothing is shown and the incoming value is
            // returned unchanged.
            if ((objPickerItems != null) && (provider != null))
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                ListBox lstBox = new ListBox();
                lstBox.SelectionMode = SelectionMode.One;
                // Sorting can put the entries in a different order from PickerItems, so selection
                // and the result go through the KeyValueListBoxItem and never through an index.
                lstBox.Sorted = true;
                lstBox.BorderStyle = BorderStyle.None;
                lstBox.SetAutotestId("aaed23bc-e237-4dc0-aa61-e223888c1392");

                KeyValueListBoxItem kvItem = null;
                foreach (object item in objPickerItems.PickerItems)
                {
                    string displayText = String.Empty;
                    try
                    {
                        displayText = GetAsString(item);
                    }
                    catch (StackOverflowException)
                    {
                        // Stack overflow and out-of-memory errors are rethrown so that the general
                        // handler below does not report and swallow them.
                        throw;
                    }
                    catch (System.OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        ErrorService.AddMessage(this, OutputChannels.Standard, ex);
                        // Any other conversion failure is reported to ErrorService and the item's
                        // ToString text is shown instead, for example when the item's type has no
                        // Name property.
                        displayText = item.ToString();
                    }
                    //ConvertToString in cyrillic will be wrong for GetPickerItem -> create PickerItem with displayItem
                    kvItem = new KeyValueListBoxItem(item, displayText);
                    lstBox.Items.Add(kvItem);


                    String actValueString = String.Empty;
                    try
                    {
                        // The current value is converted again on every pass; if that conversion
                        // fails, actValueString stays empty.
                        actValueString = GetAsString(value);
                    }
                    catch (StackOverflowException)
                    {
                        throw;
                    }
                    catch (System.OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        ErrorService.AddMessage(this, OutputChannels.Standard, ex);
                        displayText = item.ToString();
                    }
                    // Preselection compares texts, not objects: a value whose text is "Red"
                    // selects the entry shown as "Red", and if several entries match, the last one
                    // stays selected.
                    if (kvItem.DisplayText == actValueString)
                    {
                        lstBox.SelectedItem = kvItem;
                        // SelectedIndexChanged is not attached yet, so the autotest info for the
                        // preselected entry is updated directly.
                        UpdateTestInfo(lstBox);
                    }
                }
                KeyEventHandler pd = new System.Windows.Forms.KeyEventHandler(ListBox_KeyDown);
                lstBox.KeyDown += pd;
                lstBox.SelectedIndexChanged += ListBox_SelectedIndexChanged;
                lstBox.Click += new System.EventHandler(ValueChanged);
                // DropDownControl blocks until the drop-down closes.
                edSvc.DropDownControl(lstBox);
                if (lstBox.SelectedItem != null)
                {
                    // The chosen entry's Key, which is the original picker item, becomes the
                    // result; with nothing selected the incoming value is returned.
                    value = ((KeyValueListBoxItem)lstBox.SelectedItem).Key;
                }
                lstBox.KeyDown -= pd;
                lstBox.SelectedIndexChanged -= ListBox_SelectedIndexChanged;
                lstBox.Click -= ValueChanged;
                lstBox.Dispose();
            }
            return value;
        }

        /// <summary>
        /// Last culture name sent as autotest info, so the same name is not sent twice in a row.
        /// </summary>
        string lastTestInfo;
        void UpdateTestInfo(object lstBoxObject)
        {
            try
            {
                ListBox lstBox = (ListBox)lstBoxObject;
                if (lstBox != null)
                {
                    if (lstBox.SelectedItem != null)
                    {
                        object selectedItem = ((KeyValueListBoxItem)lstBox.SelectedItem).Key;

                        // Only CultureInfo keys produce autotest info; the culture's Name, such as
                        // "en-US", is sent.
                        if (selectedItem is System.Globalization.CultureInfo)
                        {
                            string key = ((System.Globalization.CultureInfo)selectedItem).Name;
                            if (key != this.lastTestInfo)
                            {
                                lstBox.SetAutotestInfo(key);
                                this.lastTestInfo = key;
                            }
                        }
                    }
                }
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (System.OutOfMemoryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ErrorService.AddMessage(this, OutputChannels.Standard, ex);
            }
        }

        public void ListBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateTestInfo(sender);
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

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        void ValueChanged(object sender, System.EventArgs e)
        {
            if (edSvc != null)
            {
                edSvc.CloseDropDown();
            }
        }

        /// <summary>
        /// Builds the text shown for a picker item and for the current value; exceptions from
        /// reflection reach the caller, which reports them.
        /// </summary>
        private string GetAsString(object o)
        {
            string result = string.Empty;
            if (o is System.Globalization.CultureInfo)
            {
                result = (string)o.GetType().InvokeMember("DisplayName", System.Reflection.BindingFlags.GetProperty, null, o, new object[] { });
            }
            else if (o is Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandle)
            {
                // czech decimal symbol bugfix
                TypeConverter tc = typeContext.PropertyDescriptor.Converter;
                // If the property's converter cannot produce a string, the handle's text stays
                // empty.
                if ((tc != null) && tc.CanConvertTo(typeof(string)))
                {
                    result = tc.ConvertToString(typeContext, o);
                }
            }
            else
            {
                // Any other object is read through a public Name property found by reflection; for
                // a null object, GetType throws instead.
                result = (string)o.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, o, new object[] { });
            }
            return result;
        }


        /// <summary>
        /// Editor service of the latest EditValue call; both close handlers use it to end the
        /// drop-down.
        /// </summary>
        IWindowsFormsEditorService edSvc;
    }
}
