using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{ 
    /// <summary>
    /// Represents a base component of a reference that selects a data point (can be an array or structure bases on selected type)
    /// </summary>
    [PublicUse]
    public interface IBaseAccessObject
    {
        /// <summary>
        /// Gets the name of the referenced access
        /// </summary>
        string Name { get; }
       
        /// <summary>
        /// Gets the indices of the referenced access
        /// </summary>
        int[] RefIdIndices { get; }

        /// <summary>
        /// Gets the type of the referenced access
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        ISplSwType Type { get; }

        /// <summary>
        /// Gets the type of an array element if referenced access is an array, null in all other cases
        /// </summary>
        /// <value>
        /// The type of the array, null if referenced access is not an array
        /// </value>
        ISplSwType ArrayType { get; }

        /// <summary>
        /// Gets the size of the element.
        /// </summary>
        /// <value>
        /// The size of the element.
        /// </value>
        int ElementBitSize { get; }

        /// <summary>
        /// Gets the (relative) bit offset of access
        /// </summary>
        uint RelBitOffset { get; }

        /// <summary>
        /// Gets the block interface member.
        /// </summary>
        /// <returns></returns>
        IMember GetMember();

        /// <summary>
        /// Gets the indices of the referenced access
        /// </summary>
        /// <value>
        /// The indices.
        /// </value>
        string[] Indices { get; }

        /// <summary>
        /// Gets the flags for aggregate access
        /// </summary>
        DerefFlags DerefFlagsValue { get; }
    }
}
