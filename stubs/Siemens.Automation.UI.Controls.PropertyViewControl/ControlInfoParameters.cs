// Stands in for the host framework's Siemens.Automation.UI.Controls.PropertyViewControl class ControlInfoParameters: how a
// control of a property view row is laid out and filled.
using OpcUa.Itf.Interfaces.UI;

namespace Siemens.Automation.UI.Controls.PropertyViewControl
{
    public class ControlInfoParameters
    {
        public int RowSpan { get; set; }

        public bool FixedWidth { get; set; }

        public int ControlWidth { get; set; }

        public string MultiLanguageText { get; set; }

        public object Tag { get; set; }

        public DefaultVisualizationState DefaultVisualizationState { get; set; }

        public ControlInfoProvider DelegateToRetrieveInformation { get; set; }
    }
}
