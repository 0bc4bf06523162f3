using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TreeView = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// UITypeEditor for selecting font families for the device. 
    /// This list box editor should only be used on language dependent properties (IHmiDeviceLanguageFontSetting)
    /// (e.g.: HmiText). 
    /// </summary>
    public class UIConfigurableFontFamilyTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Opens a list box, which shows each item in the data source
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <param name="provider">IServiceProvider</param>
        /// <param name="value"> object</param>
        /// <returns>the updated value</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Returns the original value whenever the context, provider, editor
            // service, HMI object, font setting or converter is missing.
            if (context != null && context.Instance != null && provider != null)
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
                {
                    // The fonts must be available on the selected language
                    IHmiObject hmiObject = context.Instance as IHmiObject;
                    if (hmiObject != null)
                    {
                        // Only objects whose BaseHmiObject implements
                        // IHmiDeviceLanguageFontSetting get a list, because the offered fonts
                        // depend on the device language.
                        IHmiDeviceLanguageFontSetting iHmiDeviceLanguageFontSetting = hmiObject.BaseHmiObject as IHmiDeviceLanguageFontSetting;
                        if (iHmiDeviceLanguageFontSetting != null)
                        {
                            // Get the type converter
                            TypeConverter typeConverter = context.PropertyDescriptor.Converter;
                            // Convert the value
                            if (typeConverter != null)
                            {
                                // strReturn starts as the current value and is overwritten only by
                                // a click or Enter, so closing the drop-down any other way keeps
                                // the old font.
                                strReturn = (string)typeConverter.ConvertTo(value, typeof(string));

                                // A fresh tree view is built on each edit, so handlers and nodes
                                // from an earlier edit do not carry over.
                                treeView = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView();
                                treeView.ShowLines = false;
                                treeView.ShowPlusMinus = false;
                                treeView.ShowRootLines = false;
                                treeView.FullRowSelect = true;
                                treeView.HideSelection = false;
                                // With sorting on, the default entry is ordered among the font
                                // names instead of staying at the top.
                                treeView.Sorted = true;
                                treeView.BorderStyle = BorderStyle.None;

                                treeView.Click += OnClick;
                                treeView.KeyDown += OnKeyDown;

                                FillTreeView(GetCollection(iHmiDeviceLanguageFontSetting), value, typeConverter);

                                // DropDownControl blocks until the drop-down closes; strReturn
                                // then holds the chosen name.
                                edSvc.DropDownControl(treeView);
                                treeView.Dispose();

                                // The chosen text goes back through the same converter, so the
                                // default entry's text converts to what the converter produces for
                                // it.
                                return typeConverter.ConvertFrom(strReturn);
                            }
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Returns the collection of font families available for configuration. 
        /// This method is virtual, so that it is possible to return configurable font family.
        /// </summary>
        /// <param name="iHmiDeviceLanguageFontSetting">An object of an implementation of IHmiDeviceLanguageFontSetting.</param>
        /// <returns>A collection (of type FontFamily) of the configurable font families.</returns>
        protected virtual ICollection GetCollection(IHmiDeviceLanguageFontSetting iHmiDeviceLanguageFontSetting)
        {
            // Override to narrow or extend the offered font families; items that are not
            // FontFamily are skipped when filling.
            return iHmiDeviceLanguageFontSetting.AvailableFontFamiliesForConfiguration;
        }

        /// <summary>
        /// Fills the tree view.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="value">The original value of the property to edit.</param>
        /// <param name="typeConverter">The type converter.</param>
        private void FillTreeView(ICollection collection, object value, TypeConverter typeConverter)
        {
            TreeNode p = null;
            // Count is read before the null check, so a null collection throws here instead of
            // being skipped.
            int count = collection.Count;

            if (collection != null && count > 0)
            {
                // From the comment for the TextRenderingHint enumeration: 
                // The quality of text rendering on an LCD monitor is different from that on a CRT monitor. 
                // On a CRT monitor, ClearType smoothing improves text quality by using gray scale along the edges of the fonts.
                // On an LCD monitor, ClearType smoothing improves text quality by using the physical subpixel geometry of the display.

                // So please use Graphics.FromHwnd(System.IntPtr.Zero) instead of graphics = this.CreateGraphics(); for editor with dropdown. 
                Graphics g = Graphics.FromHwnd(System.IntPtr.Zero);
                if (g != null && treeView.Font != null)
                {
                    // The height of one line is measured with the current value's text and used
                    // for every row.
                    SizeF calculatedFontHeight = g.MeasureString(
                        strReturn, treeView.Font);

                    // Set the height. If the collection is greater than ten 
                    // only show ten items in the dropdown and then use a scrollbar.
                    treeView.Height = Convert.ToInt32(count > 10 ? 10 * calculatedFontHeight.Height : count * calculatedFontHeight.Height);
                }
                if (g != null)
                {
                    g.Dispose();
                }

                // Converting null gives the text of the default entry, which is always offered as
                // the first node added.
                string strDefault = (string)typeConverter.ConvertTo(null, typeof(string));

                TreeNode nodeDefault = new TreeNode(strDefault);
                if (strDefault == strReturn)
                {
                    p = nodeDefault;
                }
                treeView.Nodes.Add(nodeDefault);

                // Fill the tree view with the font families of the collection
                foreach (object obj in collection)
                {
                    if (obj != null)
                    {
                        FontFamily fontFamily = obj as FontFamily;
                        if (fontFamily != null)
                        {
                            TreeNode node = new TreeNode(fontFamily.Name);

                            if (fontFamily.Name == strReturn)
                            {
                                p = node;
                            }

                            treeView.Nodes.Add(node);
                        }
                    }
                }

                // Choose the selected index if it's not the first select
                if (p != null)
                {
                    treeView.SelectedNode = p;
                }
            }
        }

        #region Control Events, responsible for selection
        /// <summary>
        /// Responsible for selecting and closing the popup of the choosing element on mouse click.
        /// </summary>
        /// <param name="sender">The object, which fires this event (e. g. listbox).</param>
        /// <param name="e">The representation of all properties of the event (empty).</param>
        private void OnClick(object sender, EventArgs e)
        {
            // The node is found from the mouse position, so a click on empty space keeps the
            // previous value but still closes the drop-down.
            Point location = treeView.PointToClient(Control.MousePosition);
            TreeNode node = treeView.GetNodeAt(location);

            if (node != null)
            {
                strReturn = node.Text;
            }

            if (edSvc != null)
            {
                edSvc.CloseDropDown();
            }
        }
        /// <summary>
        /// Responsible for selecting and closing the popup of the choosing element on key enter.
        /// </summary>
        /// <param name="sender">The object, which fires this event (e. g. listbox).</param>
        /// <param name="e">The representation of all properties of the event.</param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // SelectedNode is not checked for null; Enter with no selection would throw.
                strReturn = treeView.SelectedNode.Text;

                if (edSvc != null)
                {
                    edSvc.CloseDropDown();
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the editor style which is supported for the drop-down list box
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>UITypeEditorEditStyle</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The drop-down is offered only when there is an instance to read font settings from.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal | UITypeEditorEditStyle.DropDown;
            }

            return base.GetEditStyle(context);
        }

        #region Variables

        /// <summary>
        /// Service for the Editor
        /// </summary>
        private IWindowsFormsEditorService edSvc = null;

        /// <summary>
        /// String to return in the property grid
        /// </summary>
        private string strReturn = String.Empty;

        /// <summary>
        /// Tree view control showing the font families
        /// </summary>
        private TreeView treeView;

        #endregion
    }
}
