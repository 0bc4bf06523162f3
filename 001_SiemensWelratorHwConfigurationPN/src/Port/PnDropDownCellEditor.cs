using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port
{
    /// <summary>
    /// Edits a port cell of the interconnection grid in a drop-down text box (or, with <see cref="BrowseButton"/>, one with
    /// a browse button, as <see cref="PnDropDownCellPainter"/> paints it); once the value is written back, the grid's rows
    /// are read anew through the callback given.
    /// </summary>
    public class PnDropDownCellEditor : CellEditor
    {
        private readonly Action m_RefreshGridData;
        private Siemens.Automation.UI.Controls.TextBox m_DropDownDlg;

        public PnDropDownCellEditor(ServiceContainer serviceContainer, Action refreshGridData)
            : base(serviceContainer)
        {
            m_RefreshGridData = refreshGridData;
        }

        /// <summary>Whether the cell shows a browse button instead of the drop-down arrow.</summary>
        public bool BrowseButton { get; set; }

        public override void OnEditTerminated()
        {
            base.OnEditTerminated();
            m_RefreshGridData?.Invoke();
        }

        protected override Control CreateEditorControl()
        {
            if (m_DropDownDlg == null || m_DropDownDlg.IsDisposed)
            {
                m_DropDownDlg = new Siemens.Automation.UI.Controls.TextBox();
            }
            m_DropDownDlg.Text = AssociatedCell?.CellData?.Content?.ReadValue()?.ToString() ?? string.Empty;
            return m_DropDownDlg;
        }

        protected override Control GetEditorControl()
        {
            return m_DropDownDlg;
        }

        protected override bool InitializeEditorControl(InitializationEventArgs initializationArgs, IContext context)
        {
            if (m_DropDownDlg == null || m_DropDownDlg.IsDisposed)
            {
                return false;
            }
            if (context is ICellContextData data)
            {
                m_DropDownDlg.Location = new Point(data.UsableRectangle.X, data.UsableRectangle.Y);
                m_DropDownDlg.Size = data.UsableRectangle.Size;
                m_DropDownDlg.Font = data.Font;
                m_DropDownDlg.BackColor = data.BackColor;
                m_DropDownDlg.ForeColor = data.ForeColor;
            }
            m_DropDownDlg.DisplayContextMenu = DisplayContextMenu;
            return true;
        }

        protected override void DoEdit(object sender, CellEditEventArgs e)
        {
            base.DoEdit(sender, e);
            if (e != null && e.EditMode == EditModes.BeginEdit && m_DropDownDlg != null && !BrowseButton)
            {
                m_DropDownDlg.DroppedDown = true;
            }
        }

        protected override bool DisposeAttachedSubControls()
        {
            if (m_DropDownDlg != null && !m_DropDownDlg.IsDisposed)
            {
                m_DropDownDlg.Dispose();
            }
            m_DropDownDlg = null;
            return true;
        }
    }
}
