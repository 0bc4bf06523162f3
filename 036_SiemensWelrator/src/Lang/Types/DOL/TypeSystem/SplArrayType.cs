using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// An array of an element type over its dimensions (a dynamic one, *, has the bounds 0..-1); its name
    /// is the one a DOL source gives it, Array[l..u, ...] of ELEMENT.
    /// </summary>
    internal sealed class SplArrayType : SplType, ISplArrayType
    {
        internal SplArrayType(SplType elementType, SplArrayDimension[] dimensions, uint rid)
            : base(TypeClass.Array, rid, "Array[" + string.Join(", ", dimensions.Select(Text)) + "] of " + elementType.Name)
        {
            ElementType = elementType;
            Dimensions = dimensions;
        }

        /// <summary>The bounds of a dynamic dimension.</summary>
        internal static readonly SplArrayDimension Dynamic = new SplArrayDimension(0, -1);

        public ISplType ElementType { get; }

        public SplArrayDimension[] Dimensions { get; }

        public bool HasDynamicDimension => Dimensions.Any(d => d.Equals(Dynamic));

        /// <summary>The elements' bits over all dimensions; an array with a dynamic dimension has no length of its own.</summary>
        public override int BitLength => HasDynamicDimension ? 0 : Dimensions.Aggregate(((SplType)ElementType).BitLength, (n, d) => n * (d.UpperBound - d.LowerBound + 1));

        public override bool IsOfCategory(TypeCategory category) => false;

        static string Text(SplArrayDimension dimension)
        {
            return dimension.Equals(Dynamic) ? "*" : dimension.LowerBound + ".." + dimension.UpperBound;
        }
    }
}
