// Stand-in for the host framework: the ready-made layouts of a grid (row heights and field sizes).
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum StockLayout
    {
        Default,
        LargeFields,

        /// <summary>The grid's own settings (row height as set).</summary>
        Custom
    }
}
