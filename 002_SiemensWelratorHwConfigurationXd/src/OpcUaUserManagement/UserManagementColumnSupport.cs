using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using CellEditor = Siemens.Automation.UI.Controls.Grid.CellEditor;
using CellPainter = Siemens.Automation.UI.Controls.Grid.CellPainter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// Supports the columns for the unified users table.
    /// </summary>
    internal class UserManagementColumnSupport : StandardColumnSupport
    {
        public UserManagementColumnSupport(IBrowsable rootObjectsParent, IGenericBrowser genericBrowser) : base(rootObjectsParent, genericBrowser)
        {}

        protected override CellPainter OnCreatePainter(BrowsableGridColumnInfo columnInfo)
        {
            if (columnInfo.ColumnName == "UserIcon")
            {
                // An empty caption leaves the icon column header blank.
                columnInfo.Caption = string.Empty;

                // Every row shows the same fixed user icon, loaded from a library resource.
                return new ImageCellPainter {ShowLeftArea = true, LeftSideImage = new ImageResource("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", "ICO_PE_RsecTbUser").Icon};
            }

            return new StringCellPainter();
        }

        protected override CellEditor OnCreateEditor(BrowsableGridColumnInfo columnInfo)
        {
            if (columnInfo.ColumnName == "UserIcon")
            {
                // A null editor blocks in-place editing of the icon cells.
                return null;
            }

            if (columnInfo.ColumnName == "Password")
            {
                // Password cells are not editable in place either.
                return null;
            }

            // Every other column is edited as plain text.
            return new StringCellEditor();
        }
    }
}
