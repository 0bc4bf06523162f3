/*
 * Exposes six PlusExpandUtilities checks as extension methods, each passing its receiver unchanged
 * to the static method of the same name.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// The checks of the plus expansion on an ident, called on the ident (each is PlusExpandUtilities').
    /// </summary>
    internal static class PlusExpandIdentExtensions
    {
        internal static bool IsGlobalDBAccess(this IIdent ident) => PlusExpandUtilities.IsGlobalDBAccess(ident);

        internal static bool IsMoveMemAllowed(this IIdent ident) => PlusExpandUtilities.IsMoveMemAllowed(ident);

        /// <summary>
        /// False for non-interface accesses or missing access objects; otherwise true when the last
        /// access level has no dereference flag.
        /// </summary>
        internal static bool IsAccessDerefAtLastLevel(this IIdent operand) => PlusExpandUtilities.IsAccessDerefAtLastLevel(operand);

        /// <summary>
        /// True for multi-level paths or a single indexed level, such as an array element.
        /// </summary>
        internal static bool IsFieldAccess(this IIdent ident) => PlusExpandUtilities.IsFieldAccess(ident);

        /// <summary>
        /// An ARRAY top type reports the first level's element type instead.
        /// </summary>
        internal static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass GetTopType(this ISimaticStorage interfaceAccess) => PlusExpandUtilities.GetTopType(interfaceAccess);

        internal static int GetParentSize(this ISimaticStorageExtended ident) => PlusExpandUtilities.GetParentSize(ident);
    }
}
