using System.Collections.Generic;
using Siemens.Welrator.Lang.Common.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// Ordered child list of a member. An index obtained from IndexOf is valid for this[int].
    /// </summary>
    public interface IMemberStructureDataContainer : IEnumerable<IMemberStructureData>
    {
        /// <summary>
        /// The parent (container owner).
        /// </summary>
        IMemberStructureDataBase Parent { get; }

        /// <summary>
        /// Gets the member at the specified index. An exception is tripped when an invalid index is provided.
        /// </summary>
        IMemberStructureData this[int index] { get; }

        /// <summary>
        /// Provides the number of all managed members.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Type data of the owner whose children these are.
        /// </summary>
        IUnifiedTypeData TypeData { get; }

        /// <summary>
        /// Returns true, if the given member is part of the container.
        /// </summary>
        bool Contains(IMemberStructureData member);

        /// <summary>
        /// Returns the index of the member or -1 if it is not part of the container.
        /// </summary>
        int IndexOf(IMemberStructureData member);

        /// <summary>
        /// Finds a children member in this container by its name or returns null if the searched member is not found.
        /// </summary>
        /// <param name="newPathPart">Path part of the searched member.</param>
        /// <returns>Returns the matching member or null.</returns>
        IMemberStructureData FindByAccessPathPart(AccessPathPart newPathPart);

        /// <summary>
        /// Indicates which view elements are available.
        /// </summary>
        MsdViewElements MsdViewElements { get; }
    }
}
