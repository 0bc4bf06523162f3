/*
 * Adjusts the columns that the standard browsable grid support builds for the system tag grid, and
 * picks a cell painter for each column by its name. Every column is made read-only except the
 * "used by" column, which stays writable, has no cell editor and is owner-drawn by a themed
 * hyperlink painter; the tag icon column shows a fixed image with an empty caption, and all other
 * columns use a plain string painter.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Theming;
using System.Collections.Generic;
using CellPainter = Siemens.Automation.UI.Controls.Grid.CellPainter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid
{
    internal class SystemTagGridColumnSupport : Automation.FrameApplication.BrowsableGridSupport.StandardColumnSupport
    {
        private const string UsedByColumnName = "Siemens.Welrator.Hwcn.XddBusinessLogic:Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.TagWindowResources:Text_UsedBy";
        private const string TagIconColumnName = "Tag_Icon";

        public SystemTagGridColumnSupport(IBrowsable rootObjectsParent, IGenericBrowser genericBrowser)
            : base(rootObjectsParent, genericBrowser) { }

        protected override IList<BrowsableGridColumnInfo> OnCreateColumnInfos()
        {
            IList<BrowsableGridColumnInfo> defaultColumnInfos = base.OnCreateColumnInfos();

            foreach (var columnInfo in defaultColumnInfos)
            {
                // An exact string match, so this constant must equal the column name that the base
                // class produces.
                if (columnInfo.ColumnName == UsedByColumnName)
                {
                    columnInfo.ReadOnly = false;
                    columnInfo.CellEditor = null;
                    // Owner drawing hands the look of this cell to the hyperlink painter returned
                    // by OnCreatePainter.
                    columnInfo.DisplayStyle = ColumnDisplayStyle.OwnerDraw;
                }
                else
                {
                    columnInfo.ReadOnly = true;
                }
            }
            // The base list is changed in place and returned as is.
            return defaultColumnInfos;
        }

        protected override CellPainter OnCreatePainter(BrowsableGridColumnInfo columnInfo)
        {
            if (columnInfo == null)
                return null;

            switch (columnInfo.ColumnName)
            {
                case TagIconColumnName:
                    // Clearing the caption here changes the column info itself, not only the
                    // painter.
                    columnInfo.Caption = string.Empty;
                    return new ImageCellPainter
                    {
                        ShowLeftArea = true,
                        LeftSideImage = TagWindowResources.ICO_PE_TabViewSysConst,
                        IconAlignment = Alignment.MiddleCenter,
                    };
                case UsedByColumnName:
                    // The theme is read each time a painter is created, so its font and colour are
                    // those of the theme current at that moment.
                    Automation.UI.Theming.Theme theme = ThemeManager.Instance.GetTheme();
                    return new HyperLinkCellPainter
                    {
                        ShowCenterArea = true,
                        Font = theme.Font.HyperLink,
                        ForeColor = theme.Color.HyperLink
                    };
                default:
                    return new StringCellPainter();
            }
        }
    }
}
