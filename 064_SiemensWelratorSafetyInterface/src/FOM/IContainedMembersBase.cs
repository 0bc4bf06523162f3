/*
 * Read-only member container, covariant in its member type, that lists direct children, all
 * members and elementary members, and looks children up by name or by array index (params int[]
 * takes one index per dimension).
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface IContainedMembersBase<out T> where T : IInterfaceMember
    {
        IEnumerable<T> Children { get; }
        IEnumerable<T> AllMembers { get; }
        IEnumerable<T> AllElementaryMembers { get; }

        T GetChildByNameOrDefault(string childName);
        T GetChildByName(string childName);
        T GetChildByArrayIndexOrDefault(params int[] index);
    }
}
