using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using TR = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeRef;

namespace Siemens.Welrator.PlcLanguages.Extensions
{
    /// <summary>
    /// Implements extension-methods for <see cref="RId2"/>
    /// </summary>
    public static class RidExtensions
    {
        /// <summary>
        /// Gets the <see cref="TypeClass" /> from the input <see cref="RId2"/>.
        /// Deals with <see cref="RId2" /> objects that contain <see cref="TypeRef.PointerReference" />.
        /// See <see cref="RId2.GetExtendedOperandType" /> for the underlying base method.
        /// </summary>
        /// <param name="rid">The <see cref="RId2" />.</param>
        /// <returns>The <see cref="TypeClass" />.</returns>
        public static TypeClass GetOperandType(this RId2 rid)
        {
            // A new RId2 is built from the given value, and the queries below run on that
            // container rather than on the parameter.
            var ridContainer = new RId2(rid);
            // References are reported as the pointer-reference type class before the extended
            // lookup is reached.
            if (ridContainer.IsReference)
            {
                return TR.TCpReference;
            }
            return ridContainer.GetExtendedOperandType();
        }
    }
}
