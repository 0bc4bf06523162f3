// Stand-in for the host framework: formats grid cells as text (e.g. for the clipboard).
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface ITextGridFormatter
    {
    }
}
