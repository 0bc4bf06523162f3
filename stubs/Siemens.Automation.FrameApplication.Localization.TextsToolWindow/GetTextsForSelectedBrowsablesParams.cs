// Stands in for the host framework's texts tool window: what it asks a text provider for (the
// selection), handed on unread by the providers here.
namespace Siemens.Automation.FrameApplication.Localization.TextsToolWindow
{
    public class GetTextsForSelectedBrowsablesParams
    {
    }
}
