using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    [PublicUse]
    public enum IdentSearchMode : short
    {
        /// <summary>
        /// Search modes in declaration order, with values 0, 1 and 2 in a short.
        /// </summary>
        Persistent,

        Temporary,

        PersTemp,
        BothSubjectToMerge,
        PersistentIdents,
    }
}
