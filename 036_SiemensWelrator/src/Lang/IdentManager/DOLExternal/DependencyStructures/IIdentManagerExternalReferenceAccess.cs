/*
 * Lists the external core objects referenced, grouped as blocks and types, tags, tag constants and
 * instruction proxies, and maps one external object back to its integer ident reference ids.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.DependencyStructures {
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    public interface IIdentManagerExternalReferenceAccess {
        IEnumerable<ICoreObject> GetReferencedBlocksAndTypes();

        IEnumerable<ICoreObject> GetReferencedTags();

        IEnumerable<ICoreObject> GetReferencedTagContants();

        IEnumerable<ICoreObject> GetReferencedInstructionProxies();

        IEnumerable<int> GetIdentRefIds_ForExternalObject( ICoreObject externalObject );
    }
}
