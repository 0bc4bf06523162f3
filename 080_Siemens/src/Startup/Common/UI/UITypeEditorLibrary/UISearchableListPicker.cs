/*
 * Provides a base drop-down editor that pairs a filter text box with a list of searchable items. A
 * derived class passes its items to SetSearchableListItems, which sorts them by OrderIndex, sizes
 * the control and fills the list through ApplyFilter; typing in the box refilters. Enter or a
 * double click commits the highlighted item, while Escape restores the value given to Start. The
 * virtual OnSelectedItemChanged, OnSelectionCommitted and OnSelectionCancelled hooks report each
 * step. End and Dispose clear the item list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using ListBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox;
using TextBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox;

namespace Startup.Common.UI.UITypeEditorLibrary
{
    public abstract class UISearchableListPicker : TemplateUIEditorControl
    {
        /// <summary>
        /// Resolved lazily from the context by ManagerHost and cleared in Dispose.
        /// </summary>
        private IManagerHost managerHost;

        /// <summary>
        /// Value passed to Start; CancelSelection writes it back to selectedObject.
        /// </summary>
        private object initialSelectedObject;

        private ISearchableListItem selectedItem;

        private IList<ISearchableListItem> searchableListItems;

        private readonly ListBox listBox;

        private readonly TextBox filterTextBox;

        public UISearchableListPicker()
        {
            this.filterTextBox = new TextBox
            {
                MaxLength = 128,
                Dock = DockStyle.Top,
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
            };
            this.filterTextBox.TextChanged += OnFilterTextChanged;
            this.filterTextBox.KeyDown += OnFilterKeyDown;

            // List box
            this.listBox = new ListBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                IntegralHeight = false
            };
            this.listBox.SelectedIndexChanged += OnSelectedIndexChanged;
            this.listBox.DoubleClick += OnListBoxDoubleClick;
            this.listBox.KeyDown += OnListKeyDown;

            // The Fill-docked list is added before the Top-docked text box. Docking lays out the
            // later-added text box first, so the box keeps the top strip and the list fills the
            // rest.
            Controls.Add(this.listBox);
            Controls.Add(this.filterTextBox);

            this.ResetControlState();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.filterTextBox != null)
                {
                    this.filterTextBox.TextChanged -= OnFilterTextChanged;
                    this.filterTextBox.KeyDown -= OnFilterKeyDown;
                }

                if (this.listBox != null)
                {
                    this.listBox.SelectedIndexChanged -= OnSelectedIndexChanged;
                    this.listBox.DoubleClick -= OnListBoxDoubleClick;
                    this.listBox.KeyDown -= OnListKeyDown;
                }

                this.ResetControlState();

                if (selectedObject != null)
                {
                    selectedObject = null;
                }
                this.managerHost = null;
            }

            base.Dispose(disposing);
        }

        protected IManagerHost ManagerHost
        {
            get
            {
                // The service is queried only while none has been found and a context exists, so a
                // null result is asked for again on the next read.
                if (this.managerHost == null && this.context != null)
                {
                    this.managerHost = this.context.GetService(typeof(IManagerHost)) as IManagerHost;
                }

                return this.managerHost;
            }
        }

        protected bool MultiSelected
        {
            get
            {
                // True only when the type adapter reports more than one selected object; a missing
                // context, adapter or array gives false.
                var typeAdapter = this.typeContext?.GetService(typeof(IUITypeAdapter)) as IUITypeAdapter;
                return typeAdapter?.SelectedObjects?.Length > 1;
            }
        }

        /// <summary>
        /// Caps the list height in rows; derived classes may override it.
        /// </summary>
        protected virtual int MaxVisibleItems
        {
            get { return 20; }
        }

        protected ISearchableListItem SelectedItem
        {
            get { return this.selectedItem; }
            private set { this.selectedItem = value; }
        }

        protected IList<ISearchableListItem> SearchableListItems
        {
            get { return this.searchableListItems; }
            private set { this.searchableListItems = value; }
        }

        protected ListBox ListBox
        {
            get { return this.listBox; }
        }

        protected TextBox FilterTextBox
        {
            get { return this.filterTextBox; }
        }

        /// <summary>
        /// A null sequence becomes an empty list. Sorting into a new list means ResetControlState's
        /// Clear never touches the caller's collection. The width is set from the full list before
        /// the current filter text is applied.
        /// </summary>
        protected void SetSearchableListItems(IEnumerable<ISearchableListItem> items)
        {
            this.SearchableListItems = items?.OrderBy(p => p.OrderIndex).ToList() ?? new List<ISearchableListItem>();
            this.SetListBoxWidthByItems();
            this.ApplyFilter(this.filterTextBox.Text);
        }

        /// <summary>
        /// Empties and drops the item list. The list box keeps its entries until ApplyFilter or End
        /// clears them.
        /// </summary>
        protected virtual void ResetControlState()
        {
            if (this.searchableListItems != null)
            {
                this.searchableListItems.Clear();
                this.searchableListItems = null;
            }
        }

        /// <summary>
        /// Runs on every highlight change, including the automatic selection of the first match in
        /// ApplyFilter.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            this.SelectedItem = this.listBox.SelectedItem as ISearchableListItem;
            this.OnSelectedItemChanged(this.SelectedItem);
        }

        protected virtual void OnSelectedItemChanged(ISearchableListItem item) { }

        protected virtual void OnFilterTextChanged(object sender, EventArgs e)
        {
            var filterText = this.filterTextBox.Text;
            this.ApplyFilter(filterText);
        }

        private void OnListBoxDoubleClick(object sender, EventArgs e)
        {
            this.CommitSelection();
            this.CloseDropDown();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.FocusInternal();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                this.FocusInternal();
            }
        }

        private void OnListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.CommitSelection();
                this.CloseDropDown();

                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.CancelSelection();
                this.CloseDropDown();

                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Up and Down move the list selection while focus stays in the text box. With nothing
        /// selected, either key picks the first item; otherwise the index is clamped, so with 5
        /// items Down at index 4 stays at 4. TopIndex scrolls the chosen item to the top.
        /// </summary>
        private void OnFilterKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                var itemCount = this.listBox.Items.Count;
                if (itemCount > 0)
                {
                    var index = this.listBox.SelectedIndex;
                    if (index < 0)
                    {
                        index = 0;
                    }
                    else if (e.KeyCode == Keys.Down)
                    {
                        index = Math.Min(index + 1, itemCount - 1);
                    }
                    else if (e.KeyCode == Keys.Up)
                    {
                        index = Math.Max(index - 1, 0);
                    }

                    this.listBox.SelectedIndex = index;
                    this.listBox.TopIndex = index;
                }

                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                this.CommitSelection();
                this.CloseDropDown();

                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.CancelSelection();
                this.CloseDropDown();

                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Reads the item straight from the list box, so a commit with nothing selected passes null
        /// to OnSelectionCommitted.
        /// </summary>
        protected virtual void CommitSelection()
        {
            this.SelectedItem = this.listBox.SelectedItem as ISearchableListItem;
            this.OnSelectionCommitted(this.SelectedItem);
        }

        protected virtual void OnSelectionCommitted(ISearchableListItem item) { }

        /// <summary>
        /// Clears the highlight and restores the value from Start before notifying the derived
        /// class.
        /// </summary>
        private void CancelSelection()
        {
            this.SelectedItem = null;
            this.listBox.SelectedIndex = -1;
            this.selectedObject = this.initialSelectedObject;
            this.OnSelectionCancelled();
        }

        protected virtual void OnSelectionCancelled() { }

        /// <summary>
        /// Enter and Escape are handled here too, and base processing then continues, so the key
        /// still reaches the normal dialog handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter || keyData == Keys.Return)
            {
                this.CommitSelection();
            }
            else if (keyData == Keys.Escape)
            {
                this.CancelSelection();
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// A blank or whitespace-only filter shows all items; otherwise only items whose IsMatch
        /// accepts the text are shown. The first match is selected and the height is adjusted.
        /// </summary>
        private void ApplyFilter(string filterText)
        {
            // With no items the list is emptied, dropping any entries from an earlier filter.
            if (this.SearchableListItems == null || this.SearchableListItems.Count == 0)
            {
                this.listBox.Items.Clear();
                return;
            }

            IEnumerable<ISearchableListItem> filtered = this.SearchableListItems;
            if (!string.IsNullOrWhiteSpace(filterText))
            {
                filtered = filtered.Where((item) => item.IsMatch(filterText));
            }

            // BeginUpdate and EndUpdate hold back repainting while the list is replaced, and the
            // query runs only once, into matchList.
            this.listBox.BeginUpdate();
            this.listBox.Items.Clear();
            var matchList = filtered.ToList();
            this.listBox.Items.AddRange(matchList.ToArray());
            this.listBox.EndUpdate();

            if (matchList.Count > 0)
            {
                this.listBox.SelectedIndex = 0;
            }

            this.SetListBoxVisibleHeight();
        }

        /// <summary>
        /// Shows up to MaxVisibleItems rows and at least one. Example: 30 items with ItemHeight 15
        /// and the default cap of 20 give 300 pixels; with no items the list is still one row high.
        /// The control height adds the filter box height.
        /// </summary>
        private void SetListBoxVisibleHeight()
        {
            var visibleItemNumber = this.listBox.Items.Count < MaxVisibleItems ? this.listBox.Items.Count : MaxVisibleItems;
            var listBoxHeight = Math.Max(1, this.listBox.ItemHeight) * Math.Max(visibleItemNumber, 1);
            this.listBox.Height = listBoxHeight;
            this.Height = this.filterTextBox.Height + listBoxHeight;
        }

        /// <summary>
        /// Picks the longest DisplayText by character count, not by pixel width, then measures it
        /// and adds the vertical scroll bar width. The control only ever widens. The filter's
        /// MaxLength is set to that text's length, replacing the 128 from the constructor, so the
        /// filter can hold no more characters than the longest item.
        /// </summary>
        private void SetListBoxWidthByItems()
        {
            if (this.SearchableListItems == null || this.SearchableListItems.Count == 0)
            {
                return;
            }

            var longestItemText = this.SearchableListItems
                .Where(i => i != null)
                .Select(i => i.DisplayText ?? string.Empty)
                .OrderByDescending(t => t.Length)
                .FirstOrDefault() ?? string.Empty;

            var itemTextWidth = TextRenderer.MeasureText(longestItemText, this.listBox.Font).Width;
            var scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            var listboxWidth = itemTextWidth + scrollBarWidth;

            this.listBox.Width = listboxWidth;
            this.filterTextBox.Width = listboxWidth;
            this.Width = Math.Max(this.Width, listboxWidth);
            this.filterTextBox.MaxLength = longestItemText.Length;
        }

        /// <summary>
        /// SelectAll makes the next keystroke replace any earlier filter text.
        /// </summary>
        private void SetFilterTextBoxFocus()
        {
            if (this.filterTextBox.CanFocus)
            {
                this.filterTextBox.Focus();
                this.filterTextBox.SelectAll();
            }
        }

        /// <summary>
        /// When a handle exists, the focus call is posted through BeginInvoke and runs after the
        /// current message has been handled; without a handle it runs at once.
        /// </summary>
        public override void FocusInternal()
        {
            if (this.filterTextBox == null)
            {
                return;
            }

            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new MethodInvoker(() => this.SetFilterTextBoxFocus()));
                return;
            }

            this.SetFilterTextBoxFocus();
        }

        /// <summary>
        /// Clears the items, the list box, the initial value and the selection when editing ends.
        /// </summary>
        public override void End()
        {
            base.End();
            this.ResetControlState();
            this.listBox.Items?.Clear();
            this.initialSelectedObject = null;
            this.SelectedItem = null;
        }

        /// <summary>
        /// Clears any item list left from an earlier session and remembers value for
        /// CancelSelection.
        /// </summary>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            base.Start(typeContext, context, value);
            this.ResetControlState();
            this.initialSelectedObject = value;
        }
    }
}
