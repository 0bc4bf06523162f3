/*
 * Helpers for walking interface member trees: one yields a member and all its descendants, the
 * other drops members passed as instance elementary.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    abstract class MemberIterator
    {
        protected IEnumerable<T> GetAllMembersOf<T>(T member) where T : IInterfaceMember
        {
            // Pre-order depth-first walk: the member comes before its children, and each child's
            // whole subtree comes before the next sibling.
            yield return member;
            foreach (var innerMember in member.Children.SelectMany(GetAllMembersOf).Cast<T>())
            {
                yield return innerMember;
            }
        }

        protected IEnumerable<T> FilterPassElementaryMembers<T>(IEnumerable<T> interfaceMembers) where T : IInterfaceMember
        {
            return interfaceMembers.Where(x => !x.AreYouA(DataMemberContext.InstanceElementaryPassed));
        }
    }
}
