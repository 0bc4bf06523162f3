using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Represents a component of a reference that selects a data point (can be an array or structure bases on selected type)
    /// </summary>
    /// <seealso cref="IBaseAccessObject" />
    [PublicUse]
    public interface IAccessObject : IBaseAccessObject
    {
        /// <summary>
        /// Creates a new access object
        /// </summary>
        /// <param name="name">Name to select the object withing given aggregate type.</param>
        /// <param name="refIdIndices">Indices of the name for accesses to arrays (0 value is considered unassigned/no index).</param>
        /// <param name="type">Type of the referenced access.</param>
        /// <param name="arrayType">Type of the encapsulated array.</param>
        /// <param name="offset">The offset of the referenced access.</param>
        /// <param name="bitSize">Size of the referenced access element.</param>
        /// <param name="simStorIdent">Ident of the optional member access</param>
        /// <returns>IAccessObject.</returns>
        IAccessObject CreateAccessObject(string name, int[] refIdIndices, ISplSwType type, ISplSwType arrayType, uint offset, int bitSize, ISimaticStorage simStorIdent);
    }
}
