/*
 * Modal dialog that lets the user rename the local constants a block uses in a library's coded
 * protection. Each constant becomes a data item shown in a grid, with a read-only current name and
 * an editable changed name. Every edit raises the item's ValueChanged event, which recolours the
 * rows that differ and enables Rename all only while at least one row differs. Rename all stores
 * the (current, new) pairs of the changed rows and closes the dialog. Cancel or closing the window
 * leaves the result null.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.FPlugin.Library;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal class BSignatureNameReplacer : Form
    {
        /// <summary>
        /// Stays null unless Rename all was clicked, so a cancelled dialog returns null.
        /// </summary>
        private IEnumerable<Tuple<string, string>> m_ChangedSignatures;
        private Color m_DefaultBackColor;

        private IContainer m_Components;
        private Button m_ButtonRename;
        private Button m_ButtonCancel;
        private TableLayoutPanel m_TableLayoutPanelRoot;
        private Panel m_PanelGrid;
        private Panel m_PanelButtons;
        private DataGridView m_DataGridViewBSignatures;
        private DataGridViewTextBoxColumn m_ColumnCurrentName;
        private DataGridViewTextBoxColumn m_ColumnChangedName;

        public BSignatureNameReplacer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Blocks in ShowDialog until the form closes, then returns whatever Rename all stored.
        /// </summary>
        public IEnumerable<Tuple<string, string>> ShowReplaceDialog(ILibraryCodedProtection libraryCodedProtection, IOfflineBlockBase block)
        {
            BindData(libraryCodedProtection, block);

            ShowDialog();

            return m_ChangedSignatures;
        }

        private void MarkChangedCells()
        {
            foreach (DataGridViewRow row in m_DataGridViewBSignatures.Rows)
            {
                // Equal rows are set back to the remembered colour, so a name edited back to its
                // original loses the orange highlight.
                if (((BSignatureDataItem)row.DataBoundItem).IsEqual)
                {
                    row.DefaultCellStyle.BackColor = m_DefaultBackColor;
                    continue;
                }

                row.DefaultCellStyle.BackColor = Color.Orange;
            }
        }

        private void BindData(ILibraryCodedProtection libraryCodedProtection, IOfflineBlockBase block)
        {
            m_ColumnChangedName.DataPropertyName = "NewName";
            m_ColumnCurrentName.DataPropertyName = "CurrentName";

            // Turning off automatic columns limits the grid to the two designer columns bound by
            // DataPropertyName above.
            m_DataGridViewBSignatures.AutoGenerateColumns = false;
            m_DataGridViewBSignatures.MultiSelect = false;

            var dataItems = libraryCodedProtection.GetAllUsedLocalConstants(block).Select(t => new BSignatureDataItem(t.Name));

            BindingList<BSignatureDataItem> bindingList = new BindingList<BSignatureDataItem>();

            // The lazy Select is enumerated only by this loop, so the items given the handler are
            // the same instances placed in the binding list.
            foreach (var dataItem in dataItems)
            {
                dataItem.ValueChanged += DataItemOnValueChanged;
                bindingList.Add(dataItem);
            }

            m_DataGridViewBSignatures.DataSource = bindingList;
            // The unedited row colour is remembered here for restoring later. With no local
            // constants there are no rows, so the empty colour is kept.
            if (m_DataGridViewBSignatures.Rows.Count > 0)
            {
                m_DefaultBackColor = m_DataGridViewBSignatures.Rows[0].DefaultCellStyle.BackColor;
            }
        }

        private void DataItemOnValueChanged(object sender, EventArgs eventArgs)
        {
            MarkChangedCells();

            UpdateChangedButton();
        }

        private void UpdateChangedButton()
        {
            m_ButtonRename.Enabled = ((BindingList<BSignatureDataItem>)m_DataGridViewBSignatures.DataSource).Any(t => !t.IsEqual);
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            Close();
        }

        private void ButtonRenameClick(object sender, EventArgs e)
        {
            ResolveChangedBSignatureNames();

            Close();
        }

        private void ResolveChangedBSignatureNames()
        {
            // ToList fixes the result at the moment of the click, so later changes to the items do
            // not alter it.
            m_ChangedSignatures = ((BindingList<BSignatureDataItem>) m_DataGridViewBSignatures.DataSource)
                .Where(t => !t.IsEqual).Select(t => t.Tuple).ToList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Components != null)
            {
                m_Components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout, with the grid filling the top row and the buttons in a fixed 28-unit
        /// row below. Rename all starts disabled until an edit makes a name differ.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle gridCellStyle = new DataGridViewCellStyle();
            m_ButtonRename = new Button();
            m_ButtonCancel = new Button();
            m_TableLayoutPanelRoot = new TableLayoutPanel();
            m_PanelGrid = new Panel();
            m_DataGridViewBSignatures = new DataGridView();
            m_ColumnCurrentName = new DataGridViewTextBoxColumn();
            m_ColumnChangedName = new DataGridViewTextBoxColumn();
            m_PanelButtons = new Panel();
            m_TableLayoutPanelRoot.SuspendLayout();
            m_PanelGrid.SuspendLayout();
            ((ISupportInitialize)m_DataGridViewBSignatures).BeginInit();
            m_PanelButtons.SuspendLayout();
            SuspendLayout();
            // 
            // m_ButtonRename
            // 
            m_ButtonRename.Anchor = AnchorStyles.Right;
            m_ButtonRename.Enabled = false;
            m_ButtonRename.Location = new Point(471, 2);
            m_ButtonRename.Name = "m_ButtonRename";
            m_ButtonRename.Size = new Size(75, 23);
            m_ButtonRename.TabIndex = 4;
            m_ButtonRename.Text = "Rename all";
            m_ButtonRename.UseVisualStyleBackColor = true;
            m_ButtonRename.Click += ButtonRenameClick;
            // 
            // m_ButtonCancel
            // 
            m_ButtonCancel.Anchor = AnchorStyles.Left;
            m_ButtonCancel.Location = new Point(3, 3);
            m_ButtonCancel.Name = "m_ButtonCancel";
            m_ButtonCancel.Size = new Size(75, 23);
            m_ButtonCancel.TabIndex = 5;
            m_ButtonCancel.Text = "Cancel";
            m_ButtonCancel.UseVisualStyleBackColor = true;
            m_ButtonCancel.Click += ButtonCancelClick;
            // 
            // m_TableLayoutPanelRoot
            // 
            m_TableLayoutPanelRoot.ColumnCount = 1;
            m_TableLayoutPanelRoot.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            m_TableLayoutPanelRoot.Controls.Add(m_PanelGrid, 0, 0);
            m_TableLayoutPanelRoot.Controls.Add(m_PanelButtons, 0, 1);
            m_TableLayoutPanelRoot.Dock = DockStyle.Fill;
            m_TableLayoutPanelRoot.Location = new Point(0, 0);
            m_TableLayoutPanelRoot.Margin = new Padding(0);
            m_TableLayoutPanelRoot.Name = "m_TableLayoutPanelRoot";
            m_TableLayoutPanelRoot.RowCount = 2;
            m_TableLayoutPanelRoot.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            m_TableLayoutPanelRoot.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            m_TableLayoutPanelRoot.Size = new Size(549, 258);
            m_TableLayoutPanelRoot.TabIndex = 6;
            // 
            // m_PanelGrid
            // 
            m_PanelGrid.Controls.Add(m_DataGridViewBSignatures);
            m_PanelGrid.Dock = DockStyle.Fill;
            m_PanelGrid.Location = new Point(0, 0);
            m_PanelGrid.Margin = new Padding(0);
            m_PanelGrid.Name = "m_PanelGrid";
            m_PanelGrid.Size = new Size(549, 230);
            m_PanelGrid.TabIndex = 0;
            // 
            // m_DataGridViewBSignatures
            // 
            m_DataGridViewBSignatures.AllowUserToDeleteRows = false;
            m_DataGridViewBSignatures.AllowUserToResizeColumns = false;
            m_DataGridViewBSignatures.AllowUserToResizeRows = false;
            m_DataGridViewBSignatures.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_DataGridViewBSignatures.BackgroundColor = SystemColors.Control;
            m_DataGridViewBSignatures.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_DataGridViewBSignatures.Columns.AddRange(new DataGridViewColumn[] { m_ColumnCurrentName, m_ColumnChangedName });
            gridCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            gridCellStyle.BackColor = SystemColors.Window;
            gridCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            gridCellStyle.ForeColor = SystemColors.ControlText;
            gridCellStyle.SelectionBackColor = SystemColors.GradientInactiveCaption;
            gridCellStyle.SelectionForeColor = SystemColors.HighlightText;
            gridCellStyle.WrapMode = DataGridViewTriState.False;
            m_DataGridViewBSignatures.DefaultCellStyle = gridCellStyle;
            m_DataGridViewBSignatures.Dock = DockStyle.Fill;
            m_DataGridViewBSignatures.Location = new Point(0, 0);
            m_DataGridViewBSignatures.Name = "m_DataGridViewBSignatures";
            m_DataGridViewBSignatures.RowHeadersVisible = false;
            m_DataGridViewBSignatures.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            m_DataGridViewBSignatures.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_DataGridViewBSignatures.Size = new Size(549, 230);
            m_DataGridViewBSignatures.TabIndex = 4;
            // 
            // m_ColumnCurrentName
            // 
            m_ColumnCurrentName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            m_ColumnCurrentName.FillWeight = 102.2959F;
            m_ColumnCurrentName.HeaderText = "Current name";
            m_ColumnCurrentName.Name = "m_ColumnCurrentName";
            m_ColumnCurrentName.ReadOnly = true;
            // 
            // m_ColumnChangedName
            // 
            m_ColumnChangedName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            m_ColumnChangedName.FillWeight = 99.22698F;
            m_ColumnChangedName.HeaderText = "Changed name";
            m_ColumnChangedName.Name = "m_ColumnChangedName";
            // 
            // m_PanelButtons
            // 
            m_PanelButtons.Controls.Add(m_ButtonCancel);
            m_PanelButtons.Controls.Add(m_ButtonRename);
            m_PanelButtons.Dock = DockStyle.Fill;
            m_PanelButtons.Location = new Point(0, 230);
            m_PanelButtons.Margin = new Padding(0);
            m_PanelButtons.Name = "m_PanelButtons";
            m_PanelButtons.Size = new Size(549, 28);
            m_PanelButtons.TabIndex = 1;
            // 
            // BSignatureNameReplacer
            // 
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6F, 13F));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            ClientSize = new Size(549, 258);
            Controls.Add(m_TableLayoutPanelRoot);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "BSignatureNameReplacer";
            Text = "Change b-signature names";
            m_TableLayoutPanelRoot.ResumeLayout(false);
            m_PanelGrid.ResumeLayout(false);
            ((ISupportInitialize)m_DataGridViewBSignatures).EndInit();
            m_PanelButtons.ResumeLayout(false);
            ResumeLayout(false);
        }

        internal class BSignatureDataItem
        {
            private string m_NewName;

            public BSignatureDataItem(string currentName)
            {
                CurrentName = currentName;
                NewName = currentName;
            }

            public string CurrentName { get; }
            public string NewName
            {
                get
                {
                    return m_NewName;
                }
                set
                {
                    // Raising only on a real change avoids redundant recolouring. The
                    // constructor's assignment raises before any handler is attached, so it has no
                    // effect.
                    if (value != m_NewName)
                    {
                        m_NewName = value;
                        OnValueChanged();
                    }
                }
            }

            public bool IsEqual
            {
                get
                {
                    // This is an ordinal, case-sensitive comparison, so renaming Abc to abc counts
                    // as a change, and a null NewName also counts as changed.
                    return CurrentName.Equals(NewName);
                }
            }

            public Tuple<string, string> Tuple
            {
                get { return new Tuple<string, string>(CurrentName, NewName); }
            }

            public event EventHandler<EventArgs> ValueChanged;

            private void OnValueChanged()
            {
                if (ValueChanged != null)
                {
                    ValueChanged(this, new EventArgs());
                }
            }
        }
    }
}
