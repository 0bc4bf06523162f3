/*
 * A mutable record of one text FLD message: severity, message text, line, position and error type
 * are settable properties. The message parameters are stored through a get and set method pair
 * backed by a private list.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Feedback;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import
{
    internal class TextFldErrorMessage : ITextFldMessage
    {
        private IList<String> m_MessageParameters;

        #region ITextFldMessage Members

        public String Severity { get; set; }

        public String Message { get; set; }

        public Int32 LineNumber { get; set; }

        public Int32 Position { get; set; }

        public IList<String> GetMessageParameters()
        {
            return this.m_MessageParameters;
        }

        /// <summary>
        /// Stores the given list reference as it is, and null is accepted, so GetMessageParameters
        /// returns exactly the last list set, or null if none was set.
        /// </summary>
        public void SetMessageParameters(IList<String> value)
        {
            this.m_MessageParameters = value;
        }

        public ErrorType ErrorType { get; set; }

        #endregion ITextFldMessage Members
    }
}
