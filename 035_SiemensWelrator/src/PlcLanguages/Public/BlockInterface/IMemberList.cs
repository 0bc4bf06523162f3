using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Represents a member container that stores members in a specified order.</summary>
    [PublicUse]
    public interface IMemberList : IList<IMember>
    {
        /// <summary>Return the member with the given name.</summary>
        IMember this[string memberName] { get; }

        /// <summary>Returns the child item with the specified id.</summary>
        IMember GetByID(uint id);

        /// <summary>Returns the section item for a specified section.</summary>
        IMember GetBySection(Section section);

        /// <summary>Adds the specified member to the container.</summary>
        IMember Add(CreationParameters creationParameters);

        /// <summary>Inserts the given member at the specified location.</summary>
        IMember Insert(int index, CreationParameters creationParameters);

        /// <summary>Swaps to children of this container.</summary>
        bool Swap(IMember firstMember, IMember secondMember);

        /// <summary>
        ///    Retrieve a name that is unique within this list, generated based on the hint provided.
        ///    If the hint provided can be used, it may be returned. Otherwise a mutated hint is created.
        /// </summary>
        string GetUniqueName(string hint);

        /// <summary>Refresh the children.</summary>
        void Refresh();

        /// <summary>
        ///   Gets the sorted position of the given ID in the list or -1 if the ID does not exist,
        ///   or if the given ID does not belong to this list, e.g., parameter.
        /// </summary>
        int IndexOf(MemberID memberId);
    }
}
