// Stand-in for the host framework: Siemens.Automation.ObjectFrame exception CopyMoveException, which ends a copy or move of
// core objects that may not be done; it carries the message that tells the user why.
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public class CopyMoveException : Exception
    {
        public CopyMoveException(IMessageCell messageCell)
            : base(messageCell?.Id == null ? "The copy or move is not allowed." : messageCell.Id.ServiceId + ": " + messageCell.Id.MessageId)
        {
            MessageCell = messageCell;
        }

        /// <summary>The message that tells why the copy or move is refused.</summary>
        public IMessageCell MessageCell { get; }
    }
}
