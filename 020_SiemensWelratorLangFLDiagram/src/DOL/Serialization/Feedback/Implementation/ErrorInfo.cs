using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation
{
    /// <summary>
    /// Default ErrorInfo class which provides a method of holding serialization error information.
    /// </summary>
    internal class ErrorInfo : IErrorInfo
    {
        /// <summary>
        /// The type of the element in which the error was found.
        /// </summary>
        private ElementType m_ElementType;
        /// <summary>
        /// The kind of error found in the element.
        /// </summary>
        private ErrorKind m_ErrorKind;
        /// <summary>
        /// Extended error info about the error, which is not necessarily needed for every error.
        /// </summary>
        private IExtendedErrorInfo m_ExtendedErrorInfo;

        /// <summary>
        /// Gets/Sets the element type in which the error was found.
        /// </summary>
        public ElementType ElementType
        {
            // A plain data holder with no checks. Any ElementType and ErrorKind pair is accepted.
            get { return m_ElementType; }
            set { m_ElementType = value; }
        }

        /// <summary>
        /// Gets/Sets the error kind of the element.
        /// </summary>
        public ErrorKind ErrorKind
        {
            get { return m_ErrorKind; }
            set { m_ErrorKind = value; }
        }

        /// <summary>
        /// Gets/Sets extended error info about the error, which may be more useful for further debugging.
        /// </summary>
        public IExtendedErrorInfo ExtendedErrorInfo
        {
            // This may be null. Formatters check it before reading any fields.
            get { return m_ExtendedErrorInfo; }
            set { m_ExtendedErrorInfo = value; }
        }
    }
}
