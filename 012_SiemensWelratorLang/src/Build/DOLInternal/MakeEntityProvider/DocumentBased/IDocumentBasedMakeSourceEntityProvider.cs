using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider.DocumentBased
{
    /// <summary>
    /// Gives the make entities of a document of a software target within a compile scope; OwnerId
    /// names the provider that owns them.
    /// </summary>
    public interface IDocumentBasedMakeSourceEntityProvider
    {
        string OwnerId { get; }

        IEnumerable<IMakeSourceEntity> GetMakeEntities(ISwTarget swTarget, SplDocument document, ICompileScope compileScope);
    }
}
