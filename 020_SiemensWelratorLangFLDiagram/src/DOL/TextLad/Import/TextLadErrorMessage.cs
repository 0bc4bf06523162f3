/*
 * Holds one TextLad import message as a mutable record: its severity, text, line, position, error
 * type and parameter list.
 */
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import
{
    /// <summary>
    /// Text error message class.Used to store text lad import error information. 
    /// </summary>
    internal class TextLadErrorMessage : ITextLadMessage
    {
        /// <summary>
        /// The list is stored and returned as the same reference, so later changes by the caller
        /// show through; it is null until SetMessageParameters runs.
        /// </summary>
        private IList<string> m_MessageParameters;

        public string Severity { get; set; }

        public string Message { get; set; }

        public int LineNumber { get; set; }

        public int Position { get; set; }

        public IList<string> GetMessageParameters() => this.m_MessageParameters;

        public void SetMessageParameters(IList<string> value)
        {
            this.m_MessageParameters = value;
        }

        /// <inheritdoc/>
        public ErrorType ErrorType { get; set; }
    }
}
