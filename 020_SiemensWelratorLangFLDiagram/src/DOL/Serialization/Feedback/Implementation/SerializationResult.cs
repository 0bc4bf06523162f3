using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation
{
    /// <summary>
    /// Default result class of the serialization methods. Shows whether a serialization was a success or whether
    /// errors were found.
    /// </summary>
    [DebuggerDisplay("Succcess={Success},  Error={Error}, Error count={m_LoggedErrors.Count}, {GetType().FullName}")]
    internal class SerializationResult : ISerializationResult
    {
        /// <summary>
        /// If errors were logged, this property is set to true.
        /// </summary>
        private bool m_Error;
        /// <summary>
        /// The list of logged errors.
        /// </summary>
        IList<IErrorInfo> m_LoggedErrors = new List<IErrorInfo>(0);

        /// <summary>
        /// Gets/Sets a value whether an error was found.
        /// </summary>
        public bool Error
        {
            // Error is the single stored flag, and Success is always its inverse. Setting either
            // one overwrites the other.
            get { return m_Error; }
            set { m_Error = value; }
        }

        /// <summary>
        /// Gets/Sets opposite of error. True if no error was found. False if an error was found.
        /// </summary>
        public bool Success
        {
            get { return !this.Error; }
            set { this.Error = !value; }
        }

        /// <summary>
        /// Gets/Sets the logged errors. Will never be null.
        /// </summary>
        public IEnumerable<IErrorInfo> LoggedErrors
        {
            get { return m_LoggedErrors; }
            // A null value becomes an empty list. Any other value is copied with ToList, so later
            // changes to the caller's sequence have no effect here.
            set { m_LoggedErrors = value == null ? new List<IErrorInfo>() : value.ToList<IErrorInfo>(); }
        }

        /// <summary>
        /// Appends loggedErrors and sets error flag, if error is true.
        /// </summary>
        /// <param name="loggedErrors">List with extra logged errors. Can be null to just set error flag.</param>
        /// <param name="error">If true, error flag is set to true.</param>
        public void AddResult(IEnumerable<IErrorInfo> loggedErrors, bool error)
        {
            // The flag only ever turns on through OR. Once an error has been added, a later call
            // with false cannot clear it.
            m_Error |= error;
            // A null list only updates the flag. Errors are appended in the order given, and
            // duplicates are kept.
            if (loggedErrors != null)
            {
                foreach (IErrorInfo info in loggedErrors)
                {
                    m_LoggedErrors.Add(info);
                }
            }
        }

        /// <summary>
        /// Adds two ISerializationResult instances. Can be null. In that case, the result of not null value will be returned.
        /// If both values are null, a result with no errors will be returned.
        /// </summary>
        /// <param name="resultA">The left value, rsult will be added to the left value.</param>
        /// <param name="resultB">The right value, result will be added to resultA.</param>
        /// <returns>New created result, with all added values of resultA and resultB. Will never be null.</returns>
        public static SerializationResult operator +(SerializationResult resultA, ISerializationResult resultB)
        {
            // The operator always returns a new object and never changes either operand. If both
            // are null, the result is a success with no errors.
            SerializationResult ret = new SerializationResult();
            if (resultA != null)
            {
                // resultA's errors come first and resultB's follow. For example, 2 errors plus 1
                // error gives 3 errors in that order, with the flag set if either side was set.
                ret.AddResult(resultA.LoggedErrors, resultA.Error);
            }
            if (resultB != null)
            {
                ret.AddResult(resultB.LoggedErrors, resultB.Error);
            }
            return ret;
        }

        /// <summary>
        /// Creates an error message for debugging purposes, which lists all found errors and their context.
        /// </summary>
        /// <returns>One line per logged error.</returns>
        public string GetErrorMessageForDebugging()
        {
            StringBuilder builder = new StringBuilder();
            // LoggedErrors is never null, because the setter replaces null, so this check never
            // fails. Each error gives one line, and an empty list gives an empty string.
            if (LoggedErrors != null)
            {
                foreach (IErrorInfo info in LoggedErrors)
                {
                    builder.AppendFormat("ElementType: {0}, ErrorKind: {1}", info.ElementType, info.ErrorKind);

                    if (info.ExtendedErrorInfo != null)
                    {
                        Serialization.Feedback.Interface.IExtendedErrorInfo ext = info.ExtendedErrorInfo;

                        // This uses IsNullOrWhiteSpace, so names made only of spaces are left out.
                        // The ErrorFeedback debug message does not do this.
                        if (!String.IsNullOrWhiteSpace(ext.ConnectionName))
                        {
                            builder.AppendFormat(", ConnectionName: {0}", ext.ConnectionName);
                        }

                        if (ext.LabelUId != null)
                        {
                            builder.AppendFormat(", LabelUId: {0}", ext.LabelUId.Value);
                        }

                        if (ext.LineNumber != null)
                        {
                            builder.AppendFormat(", LineNumber: {0}", ext.LineNumber.Value);
                        }

                        if (ext.LinePosition != null)
                        {
                            builder.AppendFormat(", LinePosition: {0}", ext.LinePosition.Value);
                        }

                        if (ext.PartUId != null)
                        {
                            builder.AppendFormat(", PartUId: {0}", ext.PartUId.Value);
                        }

                        if (ext.ReferenceUId != null)
                        {
                            builder.AppendFormat(", ReferenceUId: {0}", ext.ReferenceUId.Value);
                        }

                        if (ext.RefId != null)
                        {
                            builder.AppendFormat(", RefId: {0}", ext.RefId.Value);
                        }

                        if (!String.IsNullOrWhiteSpace(ext.TemplateName))
                        {
                            builder.AppendFormat(", TemplateName: {0}", ext.TemplateName);
                        }

                        if (ext.TemplateType != null)
                        {
                            builder.AppendFormat(", TemplateType: {0}", ext.TemplateType.Value);
                        }

                        if (ext.WireUId != null)
                        {
                            builder.AppendFormat(", WireUId: {0}", ext.WireUId.Value);
                        }

                        if (!String.IsNullOrWhiteSpace(ext.XMLAttribute))
                        {
                            builder.AppendFormat(", XMLAttribute: {0}", ext.XMLAttribute);
                        }

                        if (!String.IsNullOrWhiteSpace(ext.XMLNode))
                        {
                            builder.AppendFormat(", XMLNode: {0}", ext.XMLNode);
                        }
                    }

                    builder.AppendLine();
                }
            }
            return builder.ToString();
        }
    }
}
