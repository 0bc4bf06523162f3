using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation
{
    /// <summary>
    /// This class logs errors from known exceptions of the serialization and eventually returns a feedback to the caller of those
    /// serialization methods. Logging is done via calling the LogError method. At the end, you get a list of all the errors logged
    /// if this class was used with all loggins methods.
    /// 
    /// Special hint: The ErrorKind OtherInternalError can be used to log unknown exceptions to the symbol, block or network level. Use
    ///               if with care, because if the serialization structure gets more complicated in the future, the structure may 
    ///               no longer fit.
    /// </summary>
    [DebuggerDisplay("Error count={m_LoggedErrors.Count}, Block={m_Block}, {GetType().FullName}")]
    internal class ErrorFeedback : Interface.IErrorFeedback
    {
        /// <summary>
        /// The block instance where the feedback is supposed to be logged.
        /// </summary>
        private readonly IBlock m_Block;
        /// <summary>
        /// All the logged errors.
        /// </summary>
        private IList<ErrorInfo> m_LoggedErrors = new List<ErrorInfo>();

        /// <summary>
        /// Initializes a new instance of the ErrorFeedback class. It should get all the necessary information
        /// to pin point the error to a special error.In FLD you get at maximum a block instance, because the FLD must not be serialized
        /// without an exisiting block instance.
        /// 
        /// If no block can be provided, just pass the default value.
        /// </summary>
        /// <param name="block">The block related to the context in which the serialization error was found.</param>
        public ErrorFeedback(IBlock block)
        {
            // A null block is allowed. It only stops the debug message from being built; errors
            // are still collected.
            m_Block = block;
        }

        /// <summary>
        /// Logs an ErrorInfo instance. If a block is known, a debug message for the error is built.
        /// </summary>
        /// <param name="data">The error info, which provides additional information, part of the symbol, network, block etc.</param>
        private void LogError(ErrorInfo data)
        {
            // A null ErrorInfo is dropped without a trace, so it never shows up in
            // GetLoggedErrors.
            if (data != null)
            {
                // Errors are stored in the order they were logged, and duplicates are kept. The
                // list has no lock, so concurrent logging can corrupt it.
                m_LoggedErrors.Add(data);

                if (m_Block != null)
                {
                    // The message is built and then not used anywhere, so with a block set every
                    // logged error also pays for formatting.
                    string message = "Found problem in FLD serialization: " + GetDebugMessage(data);
                }
            }
        }

        /// <summary>
        /// Creates a debug message representation of an ErrorInfo instance. Format:
        /// Element: {0}, Error: {1}, followed by the known extended error info values.
        /// </summary>
        /// <param name="data">The ErrorInfo to display a string for debug output.</param>
        /// <returns>Formated string.</returns>
        private string GetDebugMessage(ErrorInfo data)
        {
            StringBuilder builder = new StringBuilder();
            if (data != null)
            {
                // Example output: "Element: Part, Error: X, PartUId: 5, LineNumber: 2". Fields
                // that are null or empty are left out.
                builder.AppendFormat("Element: {0}, Error: {1}", data.ElementType, data.ErrorKind);

                if (data.ExtendedErrorInfo != null)
                {
                    Serialization.Feedback.Interface.IExtendedErrorInfo inf = data.ExtendedErrorInfo;
                    if (inf.WireUId.HasValue)
                    {
                        builder.AppendFormat(", WireUId: {0}", inf.WireUId.Value);
                    }

                    if (inf.PartUId.HasValue)
                    {
                        builder.AppendFormat(", PartUId: {0}", inf.PartUId.Value);
                    }

                    if (inf.ReferenceUId.HasValue)
                    {
                        builder.AppendFormat(", ReferenceUId: {0}", inf.ReferenceUId.Value);
                    }

                    if (!String.IsNullOrEmpty(inf.ConnectionName))
                    {
                        // The label says ConnectionUId, but the value shown is the connection
                        // name.
                        builder.AppendFormat(", ConnectionUId: {0}", inf.ConnectionName);
                    }

                    if (inf.LineNumber.HasValue)
                    {
                        builder.AppendFormat(", LineNumber: {0}", inf.LineNumber.Value);
                    }

                    if (inf.LinePosition.HasValue)
                    {
                        builder.AppendFormat(", LinePosition: {0}", inf.LinePosition.Value);
                    }

                    if (!String.IsNullOrEmpty(inf.XMLNode))
                    {
                        builder.AppendFormat(", Xml Node: {0}", inf.XMLNode);
                    }

                    if (!String.IsNullOrEmpty(inf.XMLAttribute))
                    {
                        builder.AppendFormat(", Xml attribute: {0}", inf.XMLAttribute);
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Log an error with given element type. In the end, the log will provide a list of all errors found with simple log calls.
        /// 
        /// This method provides no locking, so the caller must ensure that only one serialization process is running at a time.
        /// </summary>
        /// <param name="elementType">The type of element which is related to the error.</param>
        /// <param name="errorKind">The error kind of the element.</param>
        /// <param name="extendedErrorInfo">Additional error information, for locating and deal with the error. Can be null.</param>
        public void LogError(Interface.ElementType elementType, Interface.ErrorKind errorKind, Interface.IExtendedErrorInfo extendedErrorInfo)
        {
            this.LogError(new ErrorInfo()
            {
                ElementType = elementType,
                ErrorKind = errorKind,
                ExtendedErrorInfo = extendedErrorInfo
            });
        }

        /// <summary>
        /// Gets all found errors logged so far.
        /// </summary>
        /// <returns>List of found errors. Will never be null.</returns>
        public IEnumerable<Interface.IErrorInfo> GetLoggedErrors()
        {
            // This returns the live internal list, not a copy, so errors logged later show up in a
            // result that was read earlier.
            return m_LoggedErrors;
        }
    }
}
