// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.GridLayout: the layout settings of a grid part.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class GridLayout
    {
        /// <summary>Whether the body shows an empty row for input below the last row.</summary>
        public bool DefaultInputRow { get; set; } = true;

        /// <summary>Whether the last column stretches over the room left.</summary>
        public bool WholeHorizontalRoom { get; set; } = true;

        public int RowHeight { get; set; } = 20;

        public bool VerticalSeparatorsVisible { get; set; } = true;

        public bool HorizontalSeparatorsVisible { get; set; } = true;

        public bool AllowColumnAutoResize { get; set; }

        /// <summary>Whether the grid draws a border around itself.</summary>
        public bool GridBorder { get; set; }

        /// <summary>Whether a gap is left between a cell's icon and its text, and how wide it is.</summary>
        public bool IconGap { get; set; }

        public int IconGapSize { get; set; }

        /// <summary>Whether lines separate the groups of columns.</summary>
        public bool ShowColumnGroupSeparators { get; set; }
    }
}
