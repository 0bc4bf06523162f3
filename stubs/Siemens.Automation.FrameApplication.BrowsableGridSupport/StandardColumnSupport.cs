// Stand-in for the host framework: the standard column support of a browsable grid (its columns
// from the browsables' properties); grids derive their own.
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Theming;
using System;
using System.Collections.Generic;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardColumnSupport : IColumnSupport
    {
        private IList<BrowsableGridColumnInfo> m_ColumnInfos;

        /// <summary>The columns, as the derived support creates them (once).</summary>
        public IList<BrowsableGridColumnInfo> ColumnInfos => m_ColumnInfos ?? (m_ColumnInfos = OnCreateColumnInfos() ?? new List<BrowsableGridColumnInfo>());

        public StandardColumnSupport(IBrowsable rootObjectsParent, IGenericBrowser genericBrowser)
        {
            RootObjectsParent = rootObjectsParent;
            GenericBrowser = genericBrowser;
        }

        /// <summary>The parent of the grid's root objects.</summary>
        protected IBrowsable RootObjectsParent { get; }

        protected IGenericBrowser GenericBrowser { get; }


        protected virtual IList<BrowsableGridColumnInfo> OnCreateColumnInfos()
        {
            return default;
        }

        protected virtual Siemens.Automation.UI.Controls.Grid.CellPainter OnCreatePainter(BrowsableGridColumnInfo columnInfo)
        {
            return default;
        }

        protected virtual Siemens.Automation.UI.Controls.Grid.CellEditor OnCreateEditor(BrowsableGridColumnInfo columnInfo)
        {
            return default;
        }
    }
}
