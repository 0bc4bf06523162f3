using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.IEC;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.XRef;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal ident contract for build validity, purge protection, cross references and
    /// dependencies.
    /// </summary>
    public interface IIdentInternal : IIdent
    {
        /// <summary>
        /// Impets that the IIdent can be used in an executable
        /// </summary>
        [ReaderMode_CallAllowed()]
        bool IsValidForMake();

        /// <summary>
        /// Ident is used for debugging and does not get purged
        /// </summary>
        [ReaderMode_ReadAllowedAttribute()]
        bool IsUnpurgeable { get; set; }

        /// <summary>
        /// Get all dependent idents an ident has for xref
        /// This includes not only dependent routing idents, but also interface accesses for temporaries
        /// </summary>
        /// <returns>List of Idents, has 0 elements if no dependent Idents</returns>
        [ReaderMode_CallAllowed()]
        IEnumerable<IIdent> GetXRefRelevantDependentIdents();

        /// <summary>
        /// Gets the XRef locations of an ident in a network
        /// </summary>
        /// <param name="netId">Id of the network</param>
        /// <returns>The XRef locations of the ident in the network</returns>
        [ReaderMode_CallAllowed()]
        IEnumerable<CrossRefLocation> GetXRefLocationsOfNetwork(int netId);

        /// <summary>
        /// Returns the dependency information object for the routing idents
        /// </summary>
        [ReaderMode_ReadAllowed()]
        int[] IdentDeps { get; }

        /// <summary>
        /// Dependency information for the ident
        /// </summary>
        /// <remarks>
        /// We do not return a generic IEnumerable here due to performance issues with algorithms that process indirect steps on the result.
        /// Especially if granular locking is an issue, it is useful to cache the list in the unguarded region and process it in a stable manner
        /// in the other scenario.
        /// </remarks>
        [ReaderMode_CallAllowed()]
        IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents = true);

        /// <summary>
        /// Deletes an XRef location from the ident's own location list.
        /// Not to be used outside of DOL!
        /// </summary>
        /// <param name="xRefLocation">The location to remove</param>
        [ReaderMode_NoAllowed()]
        void DeleteLocation(CrossRefLocation xRefLocation);
    }
}
