/*
 * Tests flag-style ident kinds: true when any given kind shares at least one bit with the value,
 * false for an empty list.
 */
namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    using System.Linq;

    public static class IdentKindExtension
    {
        public static bool IsAnyKindContaining(this IdentKind identKind, params IdentKind[] containingIdentKinds)
        {
            return containingIdentKinds.Any(t => (t & identKind) > 0);
        }
    }
}
