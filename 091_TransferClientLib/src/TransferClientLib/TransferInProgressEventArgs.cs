using System;

namespace TransferClientLib
{
    /// <summary>
    /// A step of a device operation: its message code (a <see cref="MessageCodes"/> value), the
    /// device's message and the percentage done.
    /// </summary>
    public class TransferInProgressEventArgs : EventArgs
    {
        public TransferInProgressEventArgs(int code, string message, int percent)
        {
            Code = code;
            Message = message;
            Percent = percent;
        }

        public int Code { get; }

        public string Message { get; }

        public int Percent { get; }
    }
}
