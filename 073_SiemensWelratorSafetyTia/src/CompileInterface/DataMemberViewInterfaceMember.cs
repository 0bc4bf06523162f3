/*
 * Exposes a block section, a UDT type interface or a nested interface member as a tree of view
 * members built on demand from the underlying IContainedMembersBase source. Each constructor
 * records the source and prepares the child sequence. CreateChild reads each child's data member
 * context and type data, then builds either a LazyDerivedInterfaceMember for formal parameters or
 * a nested DataMemberViewInterfaceMember that carries block, UDT and array details as the context
 * allows. Name and array-index lookups query the source directly and build a single child, and
 * every created child passes CheckChildMember before it is handed out.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    internal class DataMemberViewInterfaceMember : CompileInterfaceMemberBase
    {
        /// <summary>
        /// Holds a deferred child sequence, not a list: because it comes from an iterator, each
        /// enumeration of Children builds the child members anew.
        /// </summary>
        protected IEnumerable<ICompileInterfaceMember> m_Children;
        protected IContainedMembersBase<IInterfaceMember> m_Source;

        public DataMemberViewInterfaceMember(IDataMemberResolver dataMemberResolver, IOfflineBlockBase block,
            Section section)
            : base(dataMemberResolver, null, string.Empty, null, section, block, null, null, null, null,
                  DataMemberContext.Undefined, false, null, false, true)
        {
            m_Source = block.BlockInterface.GetInterfaceSection(section);
            m_Children = GetStructureFor(m_Source);
        }

        public DataMemberViewInterfaceMember(IDataMemberResolver dataMemberResolver, IUdt udt)
            : base(dataMemberResolver, null, string.Empty, null, Section.UNDEFINED, null, null, udt, null, null,
                  DataMemberContext.Undefined, false, null, false, true)
        {
            m_Source = udt.TypeInterface;
            m_Children = GetStructureFor(m_Source);
        }

        private DataMemberViewInterfaceMember(IInterfaceMember dataMember, IDataMemberResolver dataMemberResolver,
            ICompileInterfaceMember parent, string name, ITypeData typeData, Section section,
            IOfflineBlockBase block, IUdt udt,
            IUdt relatedUdtFromTypeInterface, int[][] arrayIndices, string arrayName,
            DataMemberContext dataMemberContext,
            bool isMultiInstance, IOfflineBlockBase multiInstanceBlock, bool isReferenceOnlyMember)
            : base(dataMemberResolver, parent, name, typeData, section, block, udt, relatedUdtFromTypeInterface,
                  arrayIndices, arrayName, dataMemberContext, isMultiInstance, multiInstanceBlock,
                  isReferenceOnlyMember, false)
        {
            // The nested member must itself contain members; a data member that is not an
            // IContainedMembersBase<IInterfaceMember> makes this cast throw InvalidCastException.
            m_Source = (IContainedMembersBase<IInterfaceMember>)dataMember;
            m_Children = GetStructureFor(m_Source);
        }

        public override IEnumerable<ICompileInterfaceMember> Children => m_Children.AsEnumerable();

        public override ICompileInterfaceMember GetChildByNameOrDefault(string childName)
        {
            // When SuppressChildren is set, lookups report no match without touching the source.
            if (SuppressChildren) return null;
            return GetChildByNameOrDefaultFromSource(childName);
        }

        public override ICompileInterfaceMember GetChildByArrayIndexOrDefault(int[] index)
        {
            if (SuppressChildren) return null;
            return GetChildByArrayIndexOrDefaultFromSource(index);
        }

        protected IEnumerable<ICompileInterfaceMember> GetStructureFor(IContainedMembersBase<IInterfaceMember> container)
        {
            // This check runs eagerly at construction, while the iterator body below runs only
            // when the sequence is enumerated, so SuppressChildren is read once, when the member
            // is built.
            if (SuppressChildren) return Enumerable.Empty<ICompileInterfaceMember>();
            return EnumerateStructureFor(container);

        }

        protected ICompileInterfaceMember GetChildByNameOrDefaultFromSource(string childName)
        {
            // Lookup is delegated to the source and a new child is built on each call; results are
            // not stored, so two lookups of the same name yield distinct objects.
            var interfaceMember = m_Source.GetChildByNameOrDefault(childName);
            if (null == interfaceMember)
                return null;

            var childMember = CreateChild(interfaceMember);

            CheckChildMember(childMember);

            return childMember;
        }

        private ICompileInterfaceMember GetChildByArrayIndexOrDefaultFromSource(int[] index)
        {
            var interfaceMember = m_Source.GetChildByArrayIndexOrDefault(index);
            if (null == interfaceMember)
                return null;

            var childMember = CreateChild(interfaceMember);

            CheckChildMember(childMember);

            return childMember;

        }

        private IEnumerable<ICompileInterfaceMember> EnumerateStructureFor(IContainedMembersBase<IInterfaceMember> container)
        {
            // One Lazy is shared by all children of a single enumeration, so this member's
            // TypeData is read at most once per pass, and not at all when the container has no
            // children.
            var parentTypeData = new System.Lazy<ITypeData>(() => TypeData);

            foreach (var fDataMemberChild in container.Children)
            {
                var childMember = CreateChild(fDataMemberChild, this, parentTypeData);

                CheckChildMember(childMember);

                yield return childMember;
            }
        }

        private ICompileInterfaceMember CreateChild(IInterfaceMember fDataMemberChild)
        {
            var parent = this;
            // A single lookup gets its own Lazy, so TypeData is read only if resolving the child's
            // context asks for it.
            var parentTypeData = new System.Lazy<ITypeData>(() => parent.TypeData);
            return CreateChild(fDataMemberChild, parent, parentTypeData);
        }

        private ICompileInterfaceMember CreateChild(IInterfaceMember fDataMemberChild, DataMemberViewInterfaceMember parent, System.Lazy<ITypeData> parentTypeData)
        {
            ITypeData childTypeData;
            var childDataMemberContext = fDataMemberChild.GetDataMemberContextAndTypeData(parentTypeData, out childTypeData);

            // Formal parameters are not expanded here; they become a LazyDerivedInterfaceMember
            // with this member as parent.
            if (CheckDataMemberContextIsExpected(childDataMemberContext, DataMemberContext.FormalParameter))
            {
                return new LazyDerivedInterfaceMember(DataMemberResolver, this, fDataMemberChild);
            }

            var childName = fDataMemberChild.Name;
            var childSection = fDataMemberChild.Section;
            // The child inherits this member's block when one is available, otherwise null.
            var childBlock = TryGetBlock(out var block)
                ? block
                : null;
            // UDT and array details are copied only when the context carries the matching flag;
            // for example, a child without the ArrayMember flag gets null ArrayIndices and
            // ArrayName.
            var childUdt = CheckDataMemberContextIsExpected(childDataMemberContext, DataMemberContext.StaticMember)
                ? fDataMemberChild.Udt
                : null;
            var childRelatedUdtFromTypeInterface = fDataMemberChild.TryGetUdtFromRelatedTypeInterface(
                out var relatedUdtFromTypeInterface)
                ? relatedUdtFromTypeInterface
                : null;
            var childArrayIndices = CheckDataMemberContextIsExpected(childDataMemberContext,
                DataMemberContext.ArrayMember)
                ? fDataMemberChild.ArrayIndices
                : null;
            var childArrayName = CheckDataMemberContextIsExpected(childDataMemberContext,
                DataMemberContext.ArrayMember)
                ? fDataMemberChild.ArrayName
                : null;
            var isMultiInstance = false;
            var multiInstanceBlock = (IOfflineBlockBase)null;
            if (CheckDataMemberContextIsExpected(childDataMemberContext, DataMemberContext.FormalParameter))
            {
                isMultiInstance = true;
                multiInstanceBlock = fDataMemberChild.TryGetMultiInstanceBlock(out var tmpMultiInstanceBlock)
                    ? tmpMultiInstanceBlock
                    : null;
            }

            return new DataMemberViewInterfaceMember(fDataMemberChild, DataMemberResolver,
                parent, childName, childTypeData, childSection, childBlock, childUdt,
                childRelatedUdtFromTypeInterface, childArrayIndices, childArrayName, childDataMemberContext, isMultiInstance,
                multiInstanceBlock, fDataMemberChild.IsReferenceOnlyMember);
        }


        /// <summary>
        /// Check if <paramref name="dataMemberContext"/> satisfies the expected context.
        /// </summary>
        private static bool CheckDataMemberContextIsExpected(DataMemberContext dataMemberContext,
            DataMemberContext expected)
        {
            // Flag test: true only when every bit of expected is also set in the context, so a
            // context holding both the ArrayMember and StaticMember bits would pass both checks.
            return (expected & dataMemberContext) == expected;
        }
    }
}
