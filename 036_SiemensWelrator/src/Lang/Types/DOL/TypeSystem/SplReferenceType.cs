using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// A reference (REF_TO) to a type: its type class is the reference's, its runtime id the referenced
    /// type's with the reference modifier.
    /// </summary>
    internal sealed class SplReferenceType : SplType, ISplReferenceType
    {
        internal SplReferenceType(SplType referencedType, uint rid)
            : base(TypeRef.TCpReference, rid, "REF_TO " + referencedType.Name)
        {
            ReferencedType = referencedType;
        }

        public ISplSwType ReferencedType { get; }

        /// <summary>A reference is as wide as the pointer it is held in.</summary>
        public override int BitLength => (int)TypeClass.Pointer.TypeToBitsize();

        public override bool IsOfCategory(TypeCategory category) => false;
    }
}
