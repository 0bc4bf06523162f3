using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// One message of a parser or compiler run, as the error loggers hand it on (see ErrReportIncremental):
    /// the kind of error, the uid of the element (or line) it refers to, and the logged message.
    /// </summary>
    public class LanguageEventArgs : EventArgs
    {
        /// <summary>
        /// The kind of error; LanguageError.None for a plain message.
        /// </summary>
        public LanguageError ErrDesc { get; set; }

        /// <summary>
        /// The uid of the element the message refers to; -1 when it refers to none.
        /// </summary>
        public int UId { get; set; }

        /// <summary>
        /// The message as it was logged to the feedback context.
        /// </summary>
        public IMessageCell Message { get; set; }
    }
}
