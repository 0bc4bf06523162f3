// Stand-in for the host framework: Siemens.Automation.DomainServices class CardReaderNotActiveException,
// the card reader to be opened is not active.
using System;

namespace Siemens.Automation.DomainServices
{
    [Serializable]
    public class CardReaderNotActiveException : Exception
    {
        public CardReaderNotActiveException(string message) : base(message)
        {
        }

        public CardReaderNotActiveException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
