// Stands in for the host framework's Siemens.Automation.UI.Controls interface IListBoxMeasurements: the layout of
// a list box item in pixels - its height with and without an icon, and where the icon and the text start.
namespace Siemens.Automation.UI.Controls
{
    public interface IListBoxMeasurements
    {
        int ItemHeight { get; }

        int ItemHeightWithIcon { get; }

        int IconWidth { get; }

        int LeftIconOffset { get; }

        int LeftTextOffset { get; }

        int LeftTextOffsetWithIcon { get; }
    }
}
