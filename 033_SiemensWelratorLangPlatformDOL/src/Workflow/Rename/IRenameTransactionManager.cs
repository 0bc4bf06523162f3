using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Platform.DOL.Workflow.Rename
{
    /// <summary>
    /// Opens the transaction a rename runs in, with the declarations it modifies registered; disposing
    /// the result ends it.
    /// </summary>
    public interface IRenameTransactionManager
    {
        IDisposable BeginTransaction(IList<IDeclaration> declarations);
    }
}
