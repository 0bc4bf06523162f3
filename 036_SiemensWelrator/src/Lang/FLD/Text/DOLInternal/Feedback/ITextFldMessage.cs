using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Feedback
{
    /// <summary>
    /// The text fld message, as its users call it.
    /// </summary>
    public interface ITextFldMessage
    {
        /// <summary>The message text, or the id of a resource message when it has parameters.</summary>
        string Message { get; }

        /// <summary>The parameters of a resource message; null or empty for a plain text.</summary>
        IList<string> GetMessageParameters();

        void SetMessageParameters(IList<string> messageParameters);

        ErrorType ErrorType { get; }

        /// <summary>The line of the network text the message is about.</summary>
        int LineNumber { get; }
    }
}
