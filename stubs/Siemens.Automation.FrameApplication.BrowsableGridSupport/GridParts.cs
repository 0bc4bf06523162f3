// Stand-in for the host framework: the parts of a browsable grid (header, body).
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    [System.Flags]
    public enum GridParts
    {
        Body = 0,
        Header = 0x1,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        ColumnHeader = Header,
        RowHeader = 0x2,
        Grid = 0x4,
    }
}
