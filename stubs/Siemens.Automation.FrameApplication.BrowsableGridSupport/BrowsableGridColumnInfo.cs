// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport class BrowsableGridColumnInfo, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class BrowsableGridColumnInfo
    {
        public string ColumnName { get; set; }

        public string Caption { get; set; }

        public int ColumnWidth { get; set; }

        public bool ReadOnly { get; set; }

        public bool AllowResize { get; set; } = true;

        public bool Lock { get; set; }

        public bool AllowAutoFillout { get; set; }

        public bool DisplaysHierarchy { get; set; }

        public string ToolTipText { get; set; }

        public bool CanBeOptimized { get; set; } = true;

        public bool CanChangeVisibility { get; set; } = true;

        public bool DefaultVisibility { get; set; } = true;

        public bool AllowImmediateDragDrop { get; set; }

        /// <summary>Where the caption is read from when it is given by resource: assembly, resource and id.</summary>
        public string ResourceAssemblyName { get; set; }

        public string ResourceName { get; set; }

        public string ResourceId { get; set; }

        public string ToolTipCascadeUri { get; set; }

        public ColumnDisplayStyle DisplayStyle { get; set; }

        public Siemens.Automation.UI.Controls.Grid.CellEditor CellEditor { get; set; }

        public Siemens.Automation.UI.Controls.Grid.CellPainter CellPainter { get; set; }

        /// <summary>The sorter the column sorts its rows with in ascending order.</summary>
        public Siemens.Automation.Basics.Browsing.IBrowsingSorter AscendingSorter { get; private set; }

        public void SetAscendingSorter(Siemens.Automation.Basics.Browsing.IBrowsingSorter sorter)
        {
            AscendingSorter = sorter;
        }
    }
}
