// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport interface IColumnSupport, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IColumnSupport
    {
        /// <summary>The columns of the grid, in display order.</summary>
        System.Collections.Generic.IList<BrowsableGridColumnInfo> ColumnInfos { get; }
    }
}
