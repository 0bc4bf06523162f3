// Stand-in for the host framework: how a grid column shows its cells.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public enum ColumnDisplayStyle
    {
        Standard,
        Checkbox,
        OwnerDraw
    }
}
