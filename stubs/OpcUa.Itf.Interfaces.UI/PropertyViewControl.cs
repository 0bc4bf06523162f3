// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI class PropertyViewControl: the kinds of
// controls a property view shows and the parameters a control is described by.
namespace OpcUa.Itf.Interfaces.UI
{
    public static class PropertyViewControl
    {
        public enum ControlType
        {
            TextBox,
            ComboBox,
            Label,
            StatusIcon
        }

        public class ControlInfoParameters
        {
        }

        public class ControlInfoProvider
        {
        }
    }
}
