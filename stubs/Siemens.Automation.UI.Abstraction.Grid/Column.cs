// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.Column: a column of a grid view,
// bound by name to the property adapter of each row.
namespace Siemens.Automation.UI.Abstraction.Grid
{
    public class Column
    {
        public string BindingName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public bool IsPrimaryColumn { get; set; }
        public Siemens.Automation.Basics.MultiLanguageString ToolTipText { get; set; }
        public System.Uri HelpUri { get; set; }
        public Visualization Visualization { get; set; }
        /// <summary>The sorter the view sorts its rows with when the column is sorted ascending.</summary>
        public Siemens.Automation.Basics.Browsing.IBrowsingSorter AscendingSorter { get; set; }
    }
}
