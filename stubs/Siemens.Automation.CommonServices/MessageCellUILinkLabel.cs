// Stands in for the host framework's Siemens.Automation.CommonServices class MessageCellUILinkLabel, as the PLC languages name it:
// a link shown in a message cell, its text and click taken from its data container.
namespace Siemens.Automation.CommonServices
{
    public class MessageCellUILinkLabel
    {
        public MessageCellUILinkLabel(IMessageCellUILinkLabelDataContainer dataContainer)
        {
            DataContainer = dataContainer;
        }

        /// <summary>What the link shows and does on a click.</summary>
        public IMessageCellUILinkLabelDataContainer DataContainer { get; }
    }
}
