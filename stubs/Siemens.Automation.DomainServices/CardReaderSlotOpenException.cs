// Stands in for the host framework's Siemens.Automation.DomainServices class CardReaderSlotOpenException, as the PLC languages name it:
// the slot of a card reader could not be opened (no card, or the card is not accessible).
using System;

namespace Siemens.Automation.DomainServices
{
    [Serializable]
    public class CardReaderSlotOpenException : Exception
    {
        public CardReaderSlotOpenException(string message) : base(message)
        {
        }

        public CardReaderSlotOpenException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public CardReaderSlotOpenException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        /// <summary>The error code the card reader gave for the slot.</summary>
        public int ErrorCode { get; }
    }
}
