// Stands in for the host framework's caption items of a header part: the description (content) of a
// caption cell by its column and line.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface ICaptionTable
    {
        CellDescription this[string columnIdentifier, int line] { get; }
    }
}
