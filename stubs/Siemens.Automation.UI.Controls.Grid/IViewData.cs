// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid interface IViewData, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IViewData
    {
        /// <summary>The place of the row in the rows' order; -1 if it is none of them.</summary>
        int IndexFromRow(object rowIdent);
    }
}
