// Stand-in for the host framework: the cells an auto fill reads from or writes to.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.AutoFill
{
    public class AutoFillArea
    {
        public AutoFillArea(System.Collections.Generic.IEnumerable<Siemens.Automation.Basics.Browsing.IBrowsable> browsables, System.Collections.Generic.IEnumerable<string> columnNames)
        {
            Browsables = browsables ?? new Siemens.Automation.Basics.Browsing.IBrowsable[0];
            ColumnNames = columnNames ?? new string[0];
        }

        /// <summary>The rows of the area, as the browsables they show.</summary>
        public System.Collections.Generic.IEnumerable<Siemens.Automation.Basics.Browsing.IBrowsable> Browsables { get; }

        /// <summary>The columns of the area.</summary>
        public System.Collections.Generic.IEnumerable<string> ColumnNames { get; }
    }
}
