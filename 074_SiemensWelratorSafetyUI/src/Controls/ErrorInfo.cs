/*
 * Holds a settable error description and error state behind explicit IErrorInfo members, so both
 * are reachable only through an IErrorInfo reference.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.UI.Controls
{
    internal class ErrorInfo : IErrorInfo
    {
        private string m_ErrorDescription;
        private ErrorState m_ErrorState;
        public ErrorInfo()
        {
            // Starts with an empty description rather than null, and with the default ErrorState
            // value.
            this.m_ErrorDescription = string.Empty;
            this.m_ErrorState = default(ErrorState);
        }

        string IErrorInfo.ErrorDescription
        {
            get => this.m_ErrorDescription;
            set => this.m_ErrorDescription = value;
        }

        ErrorState IErrorInfo.ErrorState
        {
            get => this.m_ErrorState;
            set => this.m_ErrorState = value;
        }
    }
}
