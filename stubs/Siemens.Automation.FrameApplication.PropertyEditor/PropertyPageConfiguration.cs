// Stands in for the host framework's Siemens.Automation.FrameApplication.PropertyEditor.PropertyPageConfiguration: how a
// property page is shown (e.g. read-only).
namespace Siemens.Automation.FrameApplication.PropertyEditor
{
    public class PropertyPageConfiguration
    {
        /// <summary>Whether the page shows its values read-only.</summary>
        public bool ShowReadOnly { get; set; }
    }
}
