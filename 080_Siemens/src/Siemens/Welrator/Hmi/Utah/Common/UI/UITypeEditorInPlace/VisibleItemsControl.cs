/*
 * Edits a short[] that lists the 1-based positions of the checked items in a list of up to nine
 * resource-labelled entries. Start accepts only a short[], stores it and fills or refreshes the
 * checked list while its handlers are detached. When the user changes a check, the ItemCheck
 * handler keeps the first four items checked and rebuilds Value from the check states. In
 * non-dropdown mode the new Value is written through the property descriptor at once. In dropdown
 * mode it is written when the list loses focus.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using CheckedListBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckedListBox;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// Editor control to select the visible items.
    /// </summary>
    public class VisibleItemsControl : UITypeEditorLibrary.TemplateUIEditorControl
    {
        /// <summary>
        /// Fixed by the constructor; selects how the list is sized and whether changes are written
        /// on each check or on Leave.
        /// </summary>
        private bool dropdown;
        protected CheckedListBox checkedListBox;
        private ResourceManager resmanager;
        /// <summary>
        /// Only ever holds a short[]; the Value setter ignores any other type and keeps the
        /// previous array.
        /// </summary>
        private short[] internalValue;
        #region Constructor
        public VisibleItemsControl()
        {
            GetType();
            InitializeComponent();
        }

        /// <summary>
        /// dropdown is assigned before InitializeComponent, because that method reads it.
        /// </summary>
        public VisibleItemsControl(bool dp)
        {
            GetType();
            dropdown = dp;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && checkedListBox != null)
            {
                checkedListBox.Leave -= checkedListBox1_Leave;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            resmanager = new ResourceManager(typeof(VisibleItemsControl));
            //
            // checkedListBox
            //

            checkedListBox = new CheckedListBox();
            checkedListBox.Location = new Point(0, 0);
            checkedListBox.CheckOnClick = true;
            if (!dropdown)
            {
                checkedListBox.Size = new Size(129, 96);
                checkedListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left |
                                        AnchorStyles.Right;
            }
            else
            {
                checkedListBox.Size = Size;
                checkedListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left |
                                        AnchorStyles.Right;
            }
            checkedListBox.ItemCheck += checkedListBox1_ItemCheck;
            checkedListBox.Leave += checkedListBox1_Leave;

            SuspendLayout();
            Controls.AddRange(new Control[] {checkedListBox});
            ResumeLayout(false);
        }

        #endregion

        #region Events


        /// <summary>
        /// ItemCheck fires before the check state changes, so the changed item's state comes from
        /// e.NewValue and the others from GetItemCheckState.
        /// </summary>
        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Items at indexes 0 to 3 are mandatory: unchecking one is reverted and a warning is
            // posted to the UI channel.
            if (e.Index >= 0 && e.Index < 4 && e.NewValue == CheckState.Unchecked)
            {
                checkedListBox.SetItemChecked(e.Index, true);
                e.NewValue = CheckState.Checked;
                var msgLevel = new MultiLanguageStringData("Warning_MandatoryColumn", GetType());
                ErrorService.AddMessage(this, OutputChannels.UI,
                    0, MessageLevels.Warning,
                    new MultiLanguageString(msgLevel),
                    string.Empty, string.Empty);
            }
            // Example: items 0 to 3 are checked and the user checks index 6, so a becomes [1, 2,
            // 3, 4, 7].
            var a = new ArrayList();
            for (var c = 0; c < checkedListBox.Items.Count; c++)
            {
                if (c == e.Index)
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        a.Add((short) (c + 1));
                    }
                }
                else if (checkedListBox.GetItemCheckState(c) == CheckState.Checked)
                {
                    a.Add((short) (c + 1));
                }
            }
            // ToArray with typeof(short) yields a short[], which passes the Value setter's type
            // check.
            Value = (short[]) a.ToArray(typeof(short));
            // Non-dropdown mode commits each change immediately; dropdown mode leaves it to
            // checkedListBox1_Leave.
            if (!dropdown)
            {
                typeContext.PropertyDescriptor.SetValue(typeContext.Instance, Value);
            }
        }

        private void checkedListBox1_Leave(object sender, EventArgs e)
        {
            // typeContext and Value stay null until Start has run with a short[], so a Leave
            // before that writes nothing.
            if (typeContext != null && Value != null && dropdown)
            {
                typeContext.PropertyDescriptor.SetValue(typeContext.Instance, Value);
            }
        }
        #endregion Events

        #region Comon Properties


        /// <summary>
        /// For a null or non-short[] value, nothing past the resize runs: base.Start is not called
        /// and the list keeps its items.
        /// </summary>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            checkedListBox.Size = ClientSize;
            if (value != null && value.GetType() == typeof(short[]))
            {
                base.Start(typeContext, context, value);
                // Handlers are detached so that checks set by FillListView do not run
                // checkedListBox1_ItemCheck, which would force mandatory items and write back to
                // the property.
                checkedListBox.Leave -= checkedListBox1_Leave;
                checkedListBox.ItemCheck -= checkedListBox1_ItemCheck;
                Value = value;
                FillListView();
                checkedListBox.Leave += checkedListBox1_Leave;
                checkedListBox.ItemCheck += checkedListBox1_ItemCheck;
            }
        }

        public override object Value
        {
            get => internalValue;
            set
            {
                if (value != null && value.GetType() == typeof(short[]))
                {
                    internalValue = (short[]) value;
                }
            }
        }

        #region Update ListBox
        /// <summary>
        /// Fills the checked list box.
        /// </summary>
        private void FillListView()
        {
            bool found;
            // The first fill adds the items; later calls only update their check states.
            if (checkedListBox.Items.Count != 0)
            {
                // Update check states.
                if (Value is Array array)
                {
                    // Positions 1 to 9 map to item indexes 0 to 8, so Value [1, 2, 3, 4, 7] checks
                    // indexes 0 to 3 and 6.
                    for (var i = 1; i <= 9; i++)
                    {
                        found = false;
                        foreach (object obj in array)
                        {
                            // The cast holds because Value only ever stores a short[].
                            if ((short) obj == i)
                            {
                                checkedListBox.SetItemChecked(i - 1, true);
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            checkedListBox.SetItemChecked(i - 1, false);
                        }
                    }
                    return;
                }
            }
            else
            {
                if (Value is Array array)
                {
                    for (var i = 1; i <= 9; i++)
                    {
                        if (resmanager != null)
                        {
                            // Labels come from the resource keys "Item_1" to "Item_9"; a key
                            // without a string adds no item.
                            var label = resmanager.GetString("Item_" + i);
                            if (label != null)
                            {
                                found = false;
                                foreach (var obj in array)
                                {
                                    if ((short) obj == i)
                                    {
                                        checkedListBox.Items.Add(label, CheckState.Checked);
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    checkedListBox.Items.Add(label, CheckState.Unchecked);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion //Comon Properties
    }
}
