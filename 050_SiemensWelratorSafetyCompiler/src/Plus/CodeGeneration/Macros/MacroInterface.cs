/*
 * A container of macro interface members, each stored under its own name. Children returns the
 * stored members. AllMembers adds one level of nested members, and AllElementaryMembers leaves out
 * combined-type members. Name lookup either returns null or throws, and lookup by array index is
 * not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;

    class MacroInterface : IContainedMembersBase<IInterfaceMember>
    {
        public IEnumerable<IInterfaceMember> Children => m_Members.Values;

        /// <summary>
        /// Goes only one level deep: the children of each member come first, then the direct
        /// members. Members nested deeper than that are not included.
        /// </summary>
        public IEnumerable<IInterfaceMember> AllMembers => Children.SelectMany(x => x.Children).Concat(Children);

        public IEnumerable<IInterfaceMember> AllElementaryMembers => AllMembers.Where(x => x.AreYouNotA(DataMemberContext.CombinedType));

        public IInterfaceMember GetChildByNameOrDefault(string childName)
        {
            MacroInterfaceMember result;
            // When the name is absent, TryGetValue leaves result null, so this method returns
            // null. A null name throws ArgumentNullException.
            m_Members.TryGetValue(childName, out result);
            return result;
        }

        public IInterfaceMember GetChildByName(string childName)
        {
            var result = GetChildByNameOrDefault(childName);
            if (result == null)
            {
                throw new InvalidOperationException("Member " + childName + " not found.");
            }
            return result;
        }

        public IInterfaceMember GetChildByArrayIndexOrDefault(params int[] index)
        {
            throw new NotSupportedException();
        }

        public void Add(MacroInterfaceMember member)
        {
            // Dictionary.Add throws ArgumentException for a name that is already present, so
            // member names must be unique within one interface.
            m_Members.Add(member.Name, member);
        }

        private readonly Dictionary<string, MacroInterfaceMember> m_Members = new Dictionary<string, MacroInterfaceMember>();
    }
}
