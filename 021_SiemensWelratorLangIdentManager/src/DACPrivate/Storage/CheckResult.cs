using System;
using System.Collections;
using System.Collections.Generic;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage
{
    /// <summary>
    /// Check result.
    /// </summary>
    internal sealed class CheckResult : IEnumerable<string>
    {
        /// <summary>
        /// Gets the error messages.
        /// </summary>
        private readonly IList<string> m_Errors;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckResult" /> class.
        /// </summary>
        public CheckResult()
        {
            // Errors keep the order in which they were added. Duplicates are kept.
            m_Errors = new List<string>();
        }

        /// <summary>
        /// Add error message.
        /// </summary>
        /// <param name="error">Error message.</param>
        public void AddError(string error)
        {
            m_Errors.Add(error);
        }

        /// <summary>
        /// Merges the specified other.
        /// </summary>
        /// <param name="other">The other to be merged into a new CheckResult.</param>
        /// <returns>Result of merge.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="other"/> is <c>null</c>.</exception>
        public static CheckResult Merge(IEnumerable<CheckResult> other)
        {
            // A null sequence throws. Null entries inside it throw in AddErrorsFrom.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Returns a new result, leaving the inputs unchanged. An empty sequence gives a result
            // without errors.
            CheckResult result = new CheckResult();
            foreach (CheckResult checkResult in other)
            {
                result.AddErrorsFrom(checkResult);
            }

            return result;
        }

        /// <summary>
        /// Adds errors from another checkresult to this CheckResult.
        /// </summary>
        /// <param name="other">The other.</param>
        public void AddErrorsFrom(CheckResult other)
        {
            // AddRange is an extension for IList from the shared collections utilities.
            m_Errors.AddRange(other.m_Errors);
        }

        /// <summary>
        /// Indicates whether this instance has errors.
        /// </summary>
        /// <value><c>true</c> if this instance has errors; otherwise, <c>false</c>.</value>
        public bool HasErrors
        {
            get
            {
                return m_Errors.Count != 0;
            }
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>Enumerated errors.</returns>
        public IEnumerator<string> GetEnumerator()
        {
            return m_Errors.GetEnumerator();
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>Enumerated errors.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
