/*
 * Builds an editable root over a block or UDT interface by holding one EditableInterfaceMember per
 * section and routing section requests and name lookups to it. A block root creates a member for
 * each section that GetOrderedSections yields from the block interface, while a UDT root holds a
 * single UDTINTERFACE entry. Children and name lookups both go through every section member, so
 * the root holds no members of its own.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    internal class CompileInterfaceMemberRootEdit : CompileInterfaceMemberBase, ICompileInterfaceMemberRootEdit
    {
        private readonly Dictionary<Section, ICompileInterfaceMemberEdit> m_SectionMap;

        public CompileInterfaceMemberRootEdit(IDataMemberResolver dataMemberResolver, IOfflineBlockBase block) :
            base(dataMemberResolver, null, string.Empty, null, Section.UNDEFINED, block, null, null, null,
                string.Empty, DataMemberContext.Undefined, false, null, false, true)
        {
            m_SectionMap = new Dictionary<Section, ICompileInterfaceMemberEdit>();
            // Dictionary.Add throws ArgumentException on a repeated key, so GetOrderedSections
            // must not yield the same section twice.
            GetOrderedSections(block.BlockInterface).ForEach(t => m_SectionMap.Add(t, new EditableInterfaceMember(dataMemberResolver, block)));
        }

        public CompileInterfaceMemberRootEdit(IDataMemberResolver dataMemberResolver, IUdt udt) :
            base(dataMemberResolver, null, string.Empty, null, Section.UNDEFINED, null, udt, null, null,
                string.Empty, DataMemberContext.Undefined, false, null, false, true)
        {
            m_SectionMap = new Dictionary<Section, ICompileInterfaceMemberEdit>
            {
                {Section.UDTINTERFACE, new EditableInterfaceMember(dataMemberResolver, udt ) },
            };
        }

        public override IEnumerable<ICompileInterfaceMember> Children => m_SectionMap.SelectMany(t => t.Value.Children);

        public ICompileInterfaceMemberEdit GetSectionEdit(Section section)
        {
            // The indexer throws KeyNotFoundException for a section that is not in the map, such
            // as a block section asked of a UDT root; GetRootForSection behaves the same.
            return m_SectionMap[section];
        }

        public IContainedMembersBase<ICompileInterfaceMember> GetRootForSection(Section section)
        {
            return m_SectionMap[section];
        }

        public override ICompileInterfaceMember GetChildByNameOrDefault(string childName)
        {
            // Sections are searched lazily in the map's enumeration order and the first non-null
            // match wins, so later sections are not queried once a match is found; null means no
            // section knows the name.
            return (from x in m_SectionMap.Values
                    select x.GetChildByNameOrDefault(childName))
                .FirstOrDefault(x => null != x);
        }

        public override ICompileInterfaceMember GetChildByArrayIndexOrDefault(int[] index)
        {
            //CompileInterfaceMemberRootEdit doesn't support Array[] members.
            return null;
        }
    }
}
