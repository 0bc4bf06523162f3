// Stands in for the host framework's Siemens.Automation.DomainServices class CardReaderDriveFormattedEventArgs, as the PLC languages name it:
// the memory card in the slot of a card reader was formatted.
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public class CardReaderDriveFormattedEventArgs : EventArgs
    {
        public CardReaderDriveFormattedEventArgs(ICoreObject cardReaderSlot)
        {
            CardReaderSlot = cardReaderSlot;
        }

        public ICoreObject CardReaderSlot { get; }
    }
}
