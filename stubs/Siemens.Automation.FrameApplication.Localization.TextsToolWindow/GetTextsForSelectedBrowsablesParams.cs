// Stands in for the host framework's texts tool window: what it asks a text provider for (the
// selection and the order of the texts), handed on unread by the providers here.
namespace Siemens.Automation.FrameApplication.Localization.TextsToolWindow
{
    public class GetTextsForSelectedBrowsablesParams
    {
        public GetTextsForSelectedBrowsablesParams()
        {
        }

        public GetTextsForSelectedBrowsablesParams(Siemens.Automation.Basics.Browsing.IBrowsable[] selectedBrowsables, Siemens.Automation.Basics.Browsing.SortOrder sortOrder)
        {
            SelectedBrowsables = selectedBrowsables;
            SortOrder = sortOrder;
        }

        /// <summary>The objects whose texts are asked for.</summary>
        public Siemens.Automation.Basics.Browsing.IBrowsable[] SelectedBrowsables { get; }

        /// <summary>The order of the texts.</summary>
        public Siemens.Automation.Basics.Browsing.SortOrder SortOrder { get; }
    }
}
