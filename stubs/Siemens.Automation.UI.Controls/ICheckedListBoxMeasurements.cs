// Stand-in for the host framework: Siemens.Automation.UI.Controls interface ICheckedListBoxMeasurements, the layout of
// an item of a list box with check boxes: where the check mark starts (with and without an icon) and its width.
namespace Siemens.Automation.UI.Controls
{
    public interface ICheckedListBoxMeasurements : IListBoxMeasurements
    {
        int LeftCheckmarkOffset { get; }

        int LeftCheckmarkOffsetWithIcon { get; }

        int CheckmarkWidth { get; }
    }
}
