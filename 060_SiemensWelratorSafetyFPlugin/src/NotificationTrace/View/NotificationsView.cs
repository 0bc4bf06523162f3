/*
 * Shows the trace in a window with a read-only grid of transactions and their change entries.
 * DisplayStartTransaction adds a row for the transaction and stores that row's index in the
 * transaction. DisplayNotification appends one row per change entry, and DisplayEndTransaction
 * finds the first row again through the stored index to update and colour it. The Clear button
 * empties the grid, which can leave stored indexes stale, so the Tag is checked before any update.
 * Closing the window raises ViewClose.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.Presenter;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.View
{
    internal class NotificationsView : Form, INotificationsView
    {
        private System.ComponentModel.IContainer m_Components;
        private DataGridView m_Grid;
        private Button m_ButtonClear;
        private DataGridViewTextBoxColumn m_ColTransaction;
        private DataGridViewTextBoxColumn m_ColBoundary;
        private DataGridViewTextBoxColumn m_ColTransactionType;
        private DataGridViewTextBoxColumn m_ColCommandName;
        private DataGridViewTextBoxColumn m_ColActionDone;
        private DataGridViewTextBoxColumn m_ColResult;
        private DataGridViewTextBoxColumn m_ColCoreObjectId;
        private DataGridViewTextBoxColumn m_ColCoreObject;
        private DataGridViewTextBoxColumn m_ColObjectChange;
        private DataGridViewCheckBoxColumn m_ColFilteredOut;
        private DataGridViewTextBoxColumn m_ColAdditionalInfo;

        public NotificationsView()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        public event EventHandler ViewClose;

        /// <inheritdoc />
        public void DisplayStartTransaction(INotificationTraceTransactionViewData notificationTraceTransactionViewData)
        {
            // Values fill the columns in the order InitializeComponent adds them, leaving
            // AdditionalInfo empty. The change columns stay empty and FilteredOut is unchecked
            // until the transaction ends.
            var rowIndex = m_Grid.Rows.Add(
                notificationTraceTransactionViewData.TransactionId,
                notificationTraceTransactionViewData.IsBoundary ? bool.TrueString : bool.FalseString,
                string.Empty,
                notificationTraceTransactionViewData.CommandName,
                notificationTraceTransactionViewData.ActionDone.ToString(),
                notificationTraceTransactionViewData.Result,
                string.Empty,
                string.Empty,
                string.Empty,
                false);

            // The Tag and the stored index together let DisplayEndTransaction find this row and
            // confirm it still belongs to this transaction.
            m_Grid.Rows[rowIndex].Tag = notificationTraceTransactionViewData;
            notificationTraceTransactionViewData.SetViewIndex(rowIndex);
        }

        /// <inheritdoc />
        public void DisplayNotification(INotificationTraceTransactionViewData notificationTraceTransactionViewData)
        {
            foreach (var viewGenericChangeEntry in notificationTraceTransactionViewData.ViewGenericChangeEntries)
            {
                var newRow = CreateRow(
                    string.Empty,
                    string.Empty,
                    viewGenericChangeEntry.TransactionTypeString,
                    string.Empty,
                    viewGenericChangeEntry.EventSourceString,
                    string.Empty,
                    viewGenericChangeEntry.ObjectId,
                    viewGenericChangeEntry.ObjectDescription,
                    viewGenericChangeEntry.ChangeDescriptionText,
                    viewGenericChangeEntry.IsFilteredOut,
                    viewGenericChangeEntry.AdditionalInfo);

                // Filtered-out entries keep the default colour; the others turn yellow when
                // ActionDone is true, otherwise light cyan.
                FormatRow(!viewGenericChangeEntry.IsFilteredOut, viewGenericChangeEntry.ActionDone, newRow);
            }
        }

        /// <inheritdoc />
        public void DisplayEndTransaction(INotificationTraceTransactionViewData notificationTraceTransactionViewData)
        {
            // The row of this transaction is gone when the list was cleared after it started.
            var viewIndex = notificationTraceTransactionViewData.ViewIndex;
            // For example, a transaction whose row was index 5 ends after the list was cleared and
            // 3 new rows were added: Count is 3, so it returns. At index 1 the row exists, but its
            // Tag is another object, so it also returns.
            if (viewIndex < 0 || viewIndex >= m_Grid.Rows.Count || !ReferenceEquals(m_Grid.Rows[viewIndex].Tag, notificationTraceTransactionViewData))
            {
                return;
            }

            // Columns are looked up by Name, which InitializeComponent sets to the field name, so
            // nameof matches it; "?." covers a column that is not found.
            var columnBoundary = m_Grid.Columns[nameof(this.m_ColBoundary)]?.Index;
            if (columnBoundary.HasValue)
            {
                m_Grid.Rows[notificationTraceTransactionViewData.ViewIndex].Cells[columnBoundary.Value].Value = notificationTraceTransactionViewData.IsBoundary.ToString();
            }

            var columnActionDone = m_Grid.Columns[nameof(this.m_ColActionDone)]?.Index;
            if (columnActionDone.HasValue)
            {
                m_Grid.Rows[notificationTraceTransactionViewData.ViewIndex].Cells[columnActionDone.Value].Value = notificationTraceTransactionViewData.GetActionDoneText();
            }

            var columnResult = m_Grid.Columns[nameof(this.m_ColResult)]?.Index;
            if (columnResult.HasValue)
            {
                m_Grid.Rows[notificationTraceTransactionViewData.ViewIndex].Cells[columnResult.Value].Value = notificationTraceTransactionViewData.Result;
            }

            // Yellow when ActionDone is above zero, otherwise light green.
            m_Grid.Rows[notificationTraceTransactionViewData.ViewIndex].DefaultCellStyle.BackColor = notificationTraceTransactionViewData.ActionDone > 0 ? System.Drawing.Color.Yellow :  System.Drawing.Color.LightGreen;
        }

        /// <summary>
        /// CreateCells builds one cell per grid column before SetValues, which fills them by
        /// position.
        /// </summary>
        private DataGridViewRow CreateRow(params object[] cellValues)
        {
            var row = new DataGridViewRow();

            row.CreateCells(m_Grid);

            row.SetValues(cellValues);

            m_Grid.Rows.Add(row);

            return row;
        }

        private static void FormatRow(bool isRelevant, bool isTrigger, DataGridViewRow row)
        {
            if (isRelevant)
            {
                if (isTrigger)
                {
                    row.DefaultCellStyle.BackColor = System.Drawing.Color.Yellow;
                }
                else
                {
                    row.DefaultCellStyle.BackColor = System.Drawing.Color.LightCyan;
                }
            }
        }

        #region overrides
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // NotificationTrace uses this event to drop its shared presenter and unhook its event
            // handlers.
            ViewClose?.Invoke(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Components != null)
            {
                m_Components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region event handlers
        private void ButtonClear_Click(object sender, System.EventArgs e)
        {
            // Transactions still hold their old row indexes after this, which is why
            // DisplayEndTransaction checks the Tag.
            m_Grid.Rows.Clear();
        }
        #endregion

        #region layout
        /// <summary>
        /// The column order here sets the positions that the row values follow. Each column's Name
        /// equals its field name, so DisplayEndTransaction's lookups depend on it.
        /// </summary>
        private void InitializeComponent()
        {
            m_Grid = new DataGridView();
            m_ButtonClear = new Button();
            m_ColTransaction = new DataGridViewTextBoxColumn();
            m_ColBoundary = new DataGridViewTextBoxColumn();
            m_ColTransactionType = new DataGridViewTextBoxColumn();
            m_ColCommandName = new DataGridViewTextBoxColumn();
            m_ColActionDone = new DataGridViewTextBoxColumn();
            m_ColResult = new DataGridViewTextBoxColumn();
            m_ColCoreObjectId = new DataGridViewTextBoxColumn();
            m_ColCoreObject = new DataGridViewTextBoxColumn();
            m_ColObjectChange = new DataGridViewTextBoxColumn();
            m_ColFilteredOut = new DataGridViewCheckBoxColumn();
            m_ColAdditionalInfo = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)m_Grid).BeginInit();
            SuspendLayout();
            // 
            // m_Grid
            // 
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToDeleteRows = false;
            m_Grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_Grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_Grid.Columns.AddRange(new DataGridViewColumn[]
            {
                m_ColTransaction,
                m_ColBoundary,
                m_ColTransactionType,
                m_ColCommandName,
                m_ColActionDone,
                m_ColResult,
                m_ColCoreObjectId,
                m_ColCoreObject,
                m_ColObjectChange,
                m_ColFilteredOut,
                m_ColAdditionalInfo
            });
            m_Grid.Location = new System.Drawing.Point(0, 42);
            m_Grid.Name = "m_Grid";
            m_Grid.ReadOnly = true;
            m_Grid.Size = new System.Drawing.Size(1395, 398);
            m_Grid.TabIndex = 0;
            // 
            // m_ButtonClear
            // 
            m_ButtonClear.Location = new System.Drawing.Point(1270, 12);
            m_ButtonClear.Name = "m_ButtonClear";
            m_ButtonClear.Size = new System.Drawing.Size(113, 23);
            m_ButtonClear.TabIndex = 1;
            m_ButtonClear.Text = "Clear list";
            m_ButtonClear.UseVisualStyleBackColor = true;
            m_ButtonClear.Click += ButtonClear_Click;
            // 
            // m_ColTransaction
            // 
            m_ColTransaction.HeaderText = "Transaction";
            m_ColTransaction.Name = "m_ColTransaction";
            m_ColTransaction.ReadOnly = true;
            m_ColTransaction.Width = 70;
            // 
            // m_ColBoundary
            // 
            m_ColBoundary.HeaderText = "IsBoundary";
            m_ColBoundary.Name = "m_ColBoundary";
            m_ColBoundary.ReadOnly = true;
            m_ColBoundary.Resizable = DataGridViewTriState.True;
            m_ColBoundary.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_ColBoundary.Width = 70;
            // 
            // m_ColTransactionType
            // 
            m_ColTransactionType.HeaderText = "TransactionType";
            m_ColTransactionType.Name = "m_ColTransactionType";
            m_ColTransactionType.ReadOnly = true;
            // 
            // m_ColCommandName
            // 
            m_ColCommandName.HeaderText = "CommandName";
            m_ColCommandName.Name = "m_ColCommandName";
            m_ColCommandName.ReadOnly = true;
            m_ColCommandName.Width = 150;
            // 
            // m_ColActionDone
            // 
            m_ColActionDone.HeaderText = "ActionDone";
            m_ColActionDone.Name = "m_ColActionDone";
            m_ColActionDone.ReadOnly = true;
            m_ColActionDone.Resizable = DataGridViewTriState.True;
            m_ColActionDone.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_ColActionDone.ToolTipText = "1:SignatureReset, 2: PasswortRequest";
            // 
            // m_ColResult
            // 
            m_ColResult.HeaderText = "Result";
            m_ColResult.Name = "m_ColResult";
            m_ColResult.ReadOnly = true;
            // 
            // m_ColCoreObjectId
            // 
            m_ColCoreObjectId.HeaderText = "CoreObjectId";
            m_ColCoreObjectId.Name = "m_ColCoreObjectId";
            m_ColCoreObjectId.ReadOnly = true;
            m_ColCoreObjectId.Width = 90;
            // 
            // m_ColCoreObject
            // 
            m_ColCoreObject.HeaderText = "CoreObject";
            m_ColCoreObject.Name = "m_ColCoreObject";
            m_ColCoreObject.ReadOnly = true;
            m_ColCoreObject.Width = 400;
            // 
            // m_ColObjectChange
            // 
            m_ColObjectChange.HeaderText = "ObjectChange";
            m_ColObjectChange.Name = "m_ColObjectChange";
            m_ColObjectChange.ReadOnly = true;
            m_ColObjectChange.Width = 600;
            // 
            // m_ColFilteredOut
            // 
            m_ColFilteredOut.HeaderText = "FilteredOut";
            m_ColFilteredOut.Name = "m_ColFilteredOut";
            m_ColFilteredOut.ReadOnly = true;
            m_ColFilteredOut.Width = 70;
            // 
            // m_ColAdditionalInfo
            // 
            m_ColAdditionalInfo.HeaderText = "AdditionalInfo";
            m_ColAdditionalInfo.Name = "m_ColAdditionalInfo";
            m_ColAdditionalInfo.ReadOnly = true;
            // 
            // NotificationsView
            // 
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new System.Drawing.SizeF(6F, 13F));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            ClientSize = new System.Drawing.Size(1395, 440);
            Controls.Add(m_ButtonClear);
            Controls.Add(m_Grid);
            Name = "NotificationsView";
            Text = "NotificationsView";
            ((System.ComponentModel.ISupportInitialize)m_Grid).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
