// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport class StandardToolTipSupport,
// as the S7-1500 trace and the safety UI name it: the grid's standard tool tips of its cells, which derived supports
// override per grid part.
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardToolTipSupport : IToolTipSupport
    {
        /// <summary>The grid parts whose cells get tool tips: the body.</summary>
        protected virtual GridParts OnRequiredForGridParts => GridParts.Body;

        /// <summary>A column header's tool tip: the stand-in's grid has no text of its own for it.</summary>
        protected virtual ToolTipInfo OnCreateColumnHeaderToolTipInfo(IGridColumnHeader columnHeader, GridToolTipInfoEventArgs eventArgs) => null;

        /// <summary>A body cell's tool tip: the stand-in's grid has no text of its own for it.</summary>
        protected virtual ToolTipInfo OnCreateBodyToolTipInfo(IGrid body, GridToolTipInfoEventArgs eventArgs) => null;
    }
}
