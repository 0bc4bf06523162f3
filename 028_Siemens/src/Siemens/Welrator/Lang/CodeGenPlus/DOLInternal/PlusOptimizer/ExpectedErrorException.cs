using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer
{
    /// <summary>
    /// Thrown by the MC7plus optimizer for an error it expects in the code it optimizes (e.g. an endless
    /// loop or an access violation): the feedback message id and its parameters, the first of which name
    /// the statement (UId) where the error lies.
    /// </summary>
    [Serializable]
    public class ExpectedErrorException : Exception
    {
        public ExpectedErrorException(string reason, params object[] parameters) : base("Feedback message : " + reason)
        {
            this.reason = reason;
            Parameters = parameters ?? new object[0];
        }

        /// <summary>The feedback message id.</summary>
        public readonly string reason;

        public IEnumerable<object> Parameters { get; }
    }
}
