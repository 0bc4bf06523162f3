using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    /// <summary>
    /// An array type: an element type plus one entry in Dimensions for each dimension.
    /// </summary>
    public interface ISplArrayType : ISplType
    {
        /// <summary>
        /// Gets the element type of the SplArray.
        /// </summary>
        ISplType ElementType { get; }

        /// <summary>
        /// Gets a value, indicating whether the array has a dynamic dimension (*).
        /// </summary>
        bool HasDynamicDimension { get; }

        /// <summary>
        /// Gets an array of dimensions indicating the dimension of each array's sub array.
        /// </summary>
        SplArrayDimension[] Dimensions { get; }
    }
}
