// Stands in for the host framework's texts tool window: a provider of the texts of the objects selected.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication.Localization.TextsToolWindow
{
    public interface ITextsToolWindowTextProvider
    {
        IBrowsableCollection GetTextsForSelectedBrowsables(GetTextsForSelectedBrowsablesParams parameters);
    }
}
