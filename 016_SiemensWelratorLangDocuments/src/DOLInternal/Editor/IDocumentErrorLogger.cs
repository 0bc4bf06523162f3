using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor
{
    /// <summary>
    /// The document error logger, as its users call it.
    /// </summary>
    public interface IDocumentErrorLogger
    {
        void Log(SplDocument document, IList<IDocumentErrorInfo> errorInfoList);
    }
}
