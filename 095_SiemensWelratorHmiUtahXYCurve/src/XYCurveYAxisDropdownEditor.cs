/*
 * Lets the user pick an XY curve's Y axis from a drop-down list of the axes held by the curve's
 * owning trend view. EditValue finds that trend view from the context instance and reads its
 * "YAxes" handle list. It fills a list box with one labelled item per axis, preselects the current
 * axis and shows the list through IWindowsFormsEditorService. The event handlers share
 * selectedValue and selectionChanged through closures. A click or Enter closes the drop-down. A
 * new handle is returned only when it differs from the incoming value. Any missing context,
 * service or axis leaves the value unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using ListBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    public class XYCurveYAxisDropdownEditor : HmiUITypeEditor
    {
        private const string YAxesPropertyName = "YAxes";

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || provider == null)
            {
                return value;
            }
            
            // This runs before the lookups below, which read the inherited typeContext and
            // UtahContext.
            SetContext(context, provider);
            
            var availableYAxes = GetAvailableYAxes();
            // The list is empty when there is no owning trend view, no YAxes property, or that
            // property is not a handle list. In that case no drop-down is shown.
            if (availableYAxes.Count == 0)
            {
                return value;
            }

            var editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (editorService == null)
            {
                return value;
            }
            
            // A value that is not a handle, such as null, is compared as Empty.
            var currentValue = value is HmiObjectHandle handle ? handle : HmiObjectHandle.Empty;
            HmiObjectHandle selectedValue = currentValue;
            var selectionChanged = false;
            var isInitializing = true;
            
            // Created outside the try block. The finally block disposes it after the drop-down
            // closes, on every return path.
            ListBox listBox = CreateListBox();
            
            try
            {
                foreach (HmiObjectHandle yAxisHandle in availableYAxes)
                {
                    listBox.Items.Add(new KeyValueListBoxItem(yAxisHandle, GetDisplayText(yAxisHandle)));
                }
                
                var selectedIndex = GetSelectedIndex(listBox, currentValue);
                // Falls back to the first item when the current axis is not listed. Example: value
                // Empty, axes [A, B] gives index -1, so A is selected.
                listBox.SelectedIndex = selectedIndex >= 0 ? selectedIndex : 0;
                
                if (listBox.SelectedItem is KeyValueListBoxItem selectedItem && selectedItem.Key is HmiObjectHandle h)
                {
                    // Seeding from the preselected item lets a click with no selection move still
                    // commit the fallback axis.
                    selectedValue = h;
                }
                
                listBox.SelectedIndexChanged += (sender, args) =>
                {
                    if (isInitializing)
                    {
                        return;
                    }
                    
                    if (listBox.SelectedItem is KeyValueListBoxItem selectedItem && selectedItem.Key is HmiObjectHandle h)
                    {
                        selectedValue = h;
                        selectionChanged = !selectedValue.Equals(currentValue);
                    }
                };
                
                listBox.Click += (sender, args) =>
                {
                    // Recomputed here because selectedValue may come from the fallback seed, when
                    // SelectedIndexChanged never fired.
                    selectionChanged = !selectedValue.Equals(currentValue);
                    editorService.CloseDropDown();
                };
                
                listBox.KeyDown += (sender, args) =>
                {
                    if (args.KeyCode == Keys.Enter)
                    {
                        selectionChanged = !selectedValue.Equals(currentValue);
                        editorService.CloseDropDown();
                    }
                };
                
                isInitializing = false;
                // Blocks until CloseDropDown is called or the drop-down is dismissed. Dismissing
                // it without a click or Enter leaves selectionChanged as last set.
                editorService.DropDownControl(listBox);
                
                // Example: the current value is A and the user clicks B, so B is returned.
                // Clicking A again returns the original value.
                return selectionChanged ? selectedValue : value;
            }
            finally
            {
                listBox?.Dispose();
            }
        }

        private ListBox CreateListBox()
        {
            var listBox = new ListBox();
            listBox.BorderStyle = BorderStyle.None;
            listBox.SelectionMode = SelectionMode.One;
            // Unsorted, so the items keep the trend view's YAxes order.
            listBox.Sorted = false;
            listBox.SetAutotestId("36d40125-7821-45db-8f8d-8cce923f7bbd");
            return listBox;
        }

        private List<HmiObjectHandle> GetAvailableYAxes()
        {
            var result = new List<HmiObjectHandle>();
            
            var trendViewHandle = GetTrendViewHandle();
            if (trendViewHandle.IsEmpty)
            {
                return result;
            }

            var trendViewProperties = trendViewHandle.GetHmiBaseObject(UtahContext) as IPropertyTable;
            if (trendViewProperties == null || !trendViewProperties.Contains(YAxesPropertyName))
            {
                return result;
            }

            // Any other property type yields an empty list.
            if (!(trendViewProperties[YAxesPropertyName] is HmiObjectHandleList yAxes))
            {
                return result;
            }

            foreach (HmiObjectHandle yAxisHandle in yAxes)
            {
                result.Add(yAxisHandle);
            }

            return result;
        }

        private string GetDisplayText(HmiObjectHandle yAxisHandle)
        {
            if (UtahContext == null)
            {
                return string.Empty;
            }

            var yAxis = yAxisHandle.GetHmiObject(UtahContext);
            if (yAxis == null)
            {
                return string.Empty;
            }

            // Prefers the localized display name, then Name, so an item label is never null.
            return yAxis.DisplayNameLocalized ?? yAxis.Name ?? string.Empty;
        }

        private int GetSelectedIndex(ListBox listBox, HmiObjectHandle currentValue)
        {
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                // Returns the first match. Items whose key is not a handle are skipped.
                if (listBox.Items[i] is KeyValueListBoxItem item && item.Key is HmiObjectHandle handle)
                {
                    if (handle.Equals(currentValue))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        private HmiObjectHandle GetTrendViewHandle()
        {
            if (typeContext == null)
            {
                return HmiObjectHandle.Empty;
            }

            var trendView = typeContext.Instance as IHmiObject;
            if (trendView == null)
            {
                return HmiObjectHandle.Empty;
            }

            // Only an XY curve instance leads to a trend view, namely the one it reports as its
            // owner.
            if (!(trendView.BaseHmiObject is IHmiXYCurve hmiXYCurve))
            {
                return HmiObjectHandle.Empty;
            }

            return hmiXYCurve.GetOwningTrendViewHandle();
        }
    }
}
