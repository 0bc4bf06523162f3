// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI class ControlInfo: one control of a property view
// row (its kind, name and parameters).
using Siemens.Automation.UI.Controls.PropertyViewControl;

namespace OpcUa.Itf.Interfaces.UI
{
    public class ControlInfo : IControlInfo
    {
        public ControlInfo(ControlType controlType, string name, ControlInfoParameters parameters)
        {
            ControlType = controlType;
            Name = name;
            Parameters = parameters;
        }

        public ControlType ControlType { get; }

        public string Name { get; }

        public ControlInfoParameters Parameters { get; }
    }
}
