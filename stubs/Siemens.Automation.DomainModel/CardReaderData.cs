// Stands in for the host framework's Siemens.Automation.DomainModel class CardReaderData, as the PLC languages name it:
// the type of a card reader, which may stand as a program's target like a controller.
namespace Siemens.Automation.DomainModel
{
    public class CardReaderData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.CardReaderData";
    }
}
