// Stands in for the Syncfusion control library (no registry serves it): where a tab's image
// stands against its text.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum RelativeImageAlignment
    {
        LeftOfText,
        RightOfText,
        AboveText,
        BelowText
    }
}
