using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// Creates the type system's types. The runtime id of a derived type is the one its parts give it
    /// (045's RId applies the reference or array modifier to the bare type's id).
    /// </summary>
    internal sealed class SplTypeFactory : ISplTypeFactory
    {
        /// <summary>
        /// A reference to the type; a reference to an array gets the reference-to-array id. A type of
        /// another implementation is taken by its name, type class and runtime id.
        /// </summary>
        public ISplType CreateReferenceType(ISplType referencedType)
        {
            SplType target = Of(referencedType);
            var rid = new RId(target.Rid);
            // The undefined type has no runtime id to modify (RId throws for it); its reference keeps it.
            uint referenceRid = rid.IsValid ? (uint)RId.ResetModifier(rid, target is SplArrayType ? RidModifier.ReferenceToArray : RidModifier.Reference) : target.Rid;
            return new SplReferenceType(target, referenceRid);
        }

        /// <summary>An array of the element type over the dimensions, with the array id of the element's.</summary>
        internal SplArrayType CreateArrayType(SplArrayDimension[] dimensions, ISplType elementType)
        {
            SplType element = Of(elementType);
            var rid = new RId(element.Rid);
            return new SplArrayType(element, dimensions, rid.IsValid ? (uint)RId.ResetModifier(rid, RidModifier.Array) : element.Rid);
        }

        internal static SplType Of(ISplType type)
        {
            return type as SplType
                ?? new SplType(type.TypeClass, (type as ISplTypeInternal)?.Rid ?? (type as ISplSwType)?.Rid ?? 0u, type.Name);
        }
    }
}
