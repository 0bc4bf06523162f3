// Stands in for the host framework's Siemens.Automation.DomainServices class CardReaderDrivePluggedEventArgs, as the PLC languages name it:
// a memory card was plugged into the slot of a card reader.
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public class CardReaderDrivePluggedEventArgs : EventArgs
    {
        public CardReaderDrivePluggedEventArgs(ICoreObject cardReaderSlot)
        {
            CardReaderSlot = cardReaderSlot;
        }

        public ICoreObject CardReaderSlot { get; }
    }
}
