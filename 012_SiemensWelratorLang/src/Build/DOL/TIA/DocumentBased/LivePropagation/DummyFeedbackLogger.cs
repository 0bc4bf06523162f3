using System.Collections.Generic;

using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.Editor;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.LivePropagation
{
    /// <summary>
    /// This class dummies the  feedback mechanism during live propagation.
    /// </summary>
    /// <remarks>
    /// Document errors passed to <see cref="Log" /> are ignored.
    /// </remarks>
    class DummyFeedbackLogger : ILoggerProvider, IDocumentErrorLogger
    {
        /// <summary>
        /// Hands out only the document error logger, so log calls during background updates arrive
        /// here and are dropped; every other logger type is null.
        /// </summary>
        T ILoggerProvider.GetLogger<T>()
        {
            if (typeof(T) == typeof(IDocumentErrorLogger))
            {
                return this as T;
            }

            return null;
        }

        public void Log(SplDocument document, IList<IDocumentErrorInfo> errorInfoList)
        {
        }
    }
}
