// Stands in for the host framework's Siemens.Automation.CommonServices class MessageCellUISimple, as the PLC languages
// name it: the UI part of a feedback message cell, named by the assembly and the type of the control that shows the
// cell's data container.
namespace Siemens.Automation.CommonServices
{
    public class MessageCellUISimple : MessageCellUI
    {
        public MessageCellUISimple(object dataContainer, string controlAssembly, string controlType)
        {
            DataContainer = dataContainer;
            ControlAssembly = controlAssembly;
            ControlType = controlType;
        }

        public object DataContainer { get; }

        public string ControlAssembly { get; }

        public string ControlType { get; }
    }
}
