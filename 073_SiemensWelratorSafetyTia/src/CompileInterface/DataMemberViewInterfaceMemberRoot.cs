/*
 * Serves as the root of a block or UDT interface view. It maps each section to a WeaklyCachedField
 * whose factory builds that section's view member when its Value is read. The map is created on
 * first access to SectionMap: instance data blocks get InstanceDataMemberViewInterfaceMember
 * sections, other blocks get DataMemberViewInterfaceMember sections, and a UDT gets a single
 * UDTINTERFACE section. Name lookups search the OUT section first and give instance-section
 * members a callback that resolves and caches the function block of the instance data block.
 */
using System;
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
    internal class DataMemberViewInterfaceMemberRoot : CompileInterfaceMemberBase, ICompileInterfaceMemberRoot
    {
        private Dictionary<Section, WeaklyCachedField<ICompileInterfaceMember>> m_SectionMap;
        /// <summary>
        /// Cached function block of the instance data block; it is resolved again whenever it is
        /// null or no longer IsValid.
        /// </summary>
        private IFFunctionBlock m_FunctionBlock;

        private Dictionary<Section, WeaklyCachedField<ICompileInterfaceMember>> SectionMap
        {
            get
            {
                // m_SectionMap is assigned before InitializeChildMembers runs, so that method's
                // own SectionMap reads get the new dictionary instead of recursing; if
                // initialization throws, the empty map stays in place and later reads see no
                // sections.
                if (null == m_SectionMap)
                {
                    m_SectionMap = new Dictionary<Section, WeaklyCachedField<ICompileInterfaceMember>>();
                    InitializeChildMembers();
                }

                return m_SectionMap;
            }
        }

        public DataMemberViewInterfaceMemberRoot(IDataMemberResolver dataMemberResolver,
            IOfflineBlockBase block)
            : base(dataMemberResolver, null, string.Empty, null, Section.UNDEFINED, block, null, null, null,
                  string.Empty, DataMemberContext.Undefined, false, null, false, true)
        {
        }

        public DataMemberViewInterfaceMemberRoot(IDataMemberResolver dataMemberResolver,
            IUdt udt)
            : base(dataMemberResolver, null, string.Empty, null, Section.UNDEFINED, null, udt, null, null,
                  string.Empty, DataMemberContext.Undefined, false, null, false, true)
        {
        }

        /// <summary>
        /// Reading Value forces every section member to be built before its children are
        /// concatenated.
        /// </summary>
        public override IEnumerable<ICompileInterfaceMember> Children => SectionMap.SelectMany(t => t.Value.Value.Children);

        private IFFunctionBlock GetOrResolveFunctionBlock()
        {
            if (null == m_FunctionBlock || !m_FunctionBlock.IsValid)
            {
                if (TryGetBlock(out _))
                {
                    if (Block is IFInstanceDataBlock instanceDataBlock)
                    {
                        m_FunctionBlock = instanceDataBlock.FunctionBlock;
                        return m_FunctionBlock;
                    }
                }

                // Reached when there is no block or the block is not an instance data block.
                throw new InvalidOperationException("This Block has no Function Block");
            }

            return m_FunctionBlock;
        }

        public override ICompileInterfaceMember GetChildByNameOrDefault(string childName)
        {
            // OrderByDescending puts the OUT entry first and keeps the other sections in their map
            // order, so a name found in both OUT and another section resolves to the OUT member.
            foreach (var entry in SectionMap.OrderByDescending(t => t.Key == Section.OUT))
            {
                var interfaceMemberRoot = entry.Value.Value;

                if (interfaceMemberRoot is IInstanceDataMemberViewInterfaceMember instanceMemberRoot)
                {
                    // The method group is passed rather than its result, so the function block is
                    // resolved, and may throw, only if this lookup calls it.
                    var member = instanceMemberRoot.GetChildByNameOrDefault(childName, GetOrResolveFunctionBlock);
                    if (null != member)
                        return member;
                    continue;
                }

                var childNodeByNameOrDefault = interfaceMemberRoot.GetChildByNameOrDefault(childName);
                if (null != childNodeByNameOrDefault)
                    return childNodeByNameOrDefault;
            }

            return null;
        }

        public override ICompileInterfaceMember GetChildByArrayIndexOrDefault(int[] index)
        {
            //DataMemberViewInterfaceMemberRoot doesn't support Array[] members.
            return null;
        }

        public IContainedMembersBase<ICompileInterfaceMember> GetRootForSection(Section section)
        {
            // Throws KeyNotFoundException for a section that was not mapped, such as a block
            // section asked of a UDT root.
            return SectionMap[section].Value;
        }

        private void InitializeChildMembers()
        {
            SectionMap.Clear();

            if (TryGetBlock(out var block))
            {
                var instanceDataBlock = block as IFInstanceDataBlock;
                foreach (var section in GetOrderedSections(block.BlockInterface))
                {
                    // The overload is chosen by static type, so the instance data block must be
                    // passed as IFInstanceDataBlock to get the instance view; both branches only
                    // store factories, and no member is built yet.
                    var wcField = null != instanceDataBlock
                        ? new WeaklyCachedField<ICompileInterfaceMember>(
                            BlockSectionFunc(section, instanceDataBlock), c => true)
                        : new WeaklyCachedField<ICompileInterfaceMember>(
                            BlockSectionFunc(section, block), c => true);
                    SectionMap.Add(section, wcField);
                }
            }
            else if (IsUdt)
            {
                SectionMap.Add(Section.UDTINTERFACE, new WeaklyCachedField<ICompileInterfaceMember>(
                () => new DataMemberViewInterfaceMember(DataMemberResolver, Udt),
                    c => true));
            }
            else
            {
                throw new InvalidOperationException(
                    "Neither block nor udt is available for DataMemberViewInterfaceMemberRoot.");
            }
        }

        private Func<ICompileInterfaceMember> BlockSectionFunc(Section section, IOfflineBlockBase block)
        {
            return () => new DataMemberViewInterfaceMember(DataMemberResolver, block, section);
        }

        private Func<ICompileInterfaceMember> BlockSectionFunc(Section section, IFInstanceDataBlock instanceDataBlock)
        {
            return () => new InstanceDataMemberViewInterfaceMember(DataMemberResolver, instanceDataBlock, section);
        }
    }
}
