// Stand-in for the host framework: the parts of a browsable grid (header, body).
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    [System.Flags]
    public enum GridParts
    {
        Body = 0,
        Header = 0x1
    }
}
