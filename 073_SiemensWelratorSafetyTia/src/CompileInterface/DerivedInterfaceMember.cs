/*
 * Presents a member of a block or UDT interface as a tree of compile-interface members, building
 * child wrappers on demand from a source tree of T instead of copying it. Each top-level child
 * passes a section filter and then becomes either a LazyDerivedInterfaceMember (multi-instance) or
 * a nested flyweight that forwards its properties to the source child. Flyweights build their own
 * children the same way, so the tree is walked lazily to any depth. Nothing is cached: every
 * enumeration or lookup creates fresh wrapper objects.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    internal class DerivedInterfaceMember<T> : CompileInterfaceMemberBase where T : IInterfaceMember
    {
        /// <summary>
        /// Children of a non-UDT member are limited to these four sections; any other section is
        /// skipped by Children.
        /// </summary>
        private static readonly HashSet<Section> s_AllowedSectionsForMultiInstance = new HashSet<Section>() { Section.Input, Section.Output, Section.InOut, Section.Static };
        /// <summary>
        /// For UDT members, only children whose section is None are listed.
        /// </summary>
        private static readonly HashSet<Section> s_AllowedSectionsForUdt = new HashSet<Section>() { Section.None };
        /// <summary>
        /// The same object as the constructor's sourceRoot, viewed as a container of T children.
        /// sourceRoot must implement IContainedMembersBase&lt;T&gt;, or the constructor's cast
        /// throws InvalidCastException.
        /// </summary>
        private readonly IContainedMembersBase<T> m_Source;
        private readonly HashSet<Section> m_AllowedSections;

        /// <summary>
        /// Copies descriptive data from interfaceMember into the base. Array indices and the array
        /// name are passed only in the FDataMember context, and the multi-instance flag and block
        /// come from interfaceMember itself.
        /// </summary>
        public DerivedInterfaceMember([NotNull] IDataMemberResolver dataMemberResolver, [NotNull] ICompileInterfaceMember parent, [NotNull] T sourceRoot, [NotNull] IInterfaceMember interfaceMember)
            : base(dataMemberResolver, parent, interfaceMember.Name, interfaceMember.TypeData, interfaceMember.Section, parent.HasBlock ? parent.Block : null, interfaceMember.IsUdt ? interfaceMember.Udt : null,
                interfaceMember.IsMemberOfUdtTypeInterface ? interfaceMember.RelatedUdtFromTypeInterface : null,
                interfaceMember.AreYouA(DataMemberContext.FDataMember) ? interfaceMember.ArrayIndices : null, interfaceMember.AreYouA(DataMemberContext.FDataMember) ? interfaceMember.ArrayName : null,
                interfaceMember.DataMemberContext, interfaceMember.IsMultiInstance, CompileInterfaceMemberComposition.GetMultiInstanceBlockFrom(interfaceMember) , interfaceMember.IsReferenceOnlyMember, false)
        {
            m_AllowedSections = InitAllowedSections(interfaceMember.IsUdt);
            m_Source = (IContainedMembersBase<T>)sourceRoot;
        }

        /// <summary>
        /// Variant for a member known to be a multi-instance of multiInstanceBlock: the flag is
        /// forced true, and the given block is used instead of one derived from interfaceMember.
        /// </summary>
        public DerivedInterfaceMember([NotNull] IDataMemberResolver dataMemberResolver, [NotNull] ICompileInterfaceMember parent, [NotNull] T sourceRoot, [NotNull] IInterfaceMember interfaceMember, [NotNull] IOfflineBlockBase multiInstanceBlock)
            : base(dataMemberResolver, parent, interfaceMember.Name, interfaceMember.TypeData, interfaceMember.Section, parent.HasBlock ? parent.Block : null, interfaceMember.IsUdt ? interfaceMember.Udt : null,
                interfaceMember.IsMemberOfUdtTypeInterface ? interfaceMember.RelatedUdtFromTypeInterface : null,
                interfaceMember.AreYouA(DataMemberContext.FDataMember) ? interfaceMember.ArrayIndices : null, interfaceMember.AreYouA(DataMemberContext.FDataMember) ? interfaceMember.ArrayName : null,
                interfaceMember.DataMemberContext, true, multiInstanceBlock, interfaceMember.IsReferenceOnlyMember, false)
        {
            m_AllowedSections = InitAllowedSections(interfaceMember.IsUdt);
            m_Source = (IContainedMembersBase<T>)sourceRoot;
        }

        /// <summary>
        /// An iterator, so the filter and child creation run again on each enumeration; a
        /// suppressed member yields nothing.
        /// </summary>
        public override IEnumerable<ICompileInterfaceMember> Children
        {
            get
            {
                if (SuppressChildren)
                {
                    yield break;
                }
                foreach (var child in m_Source.Children.Where(x => m_AllowedSections.Contains(x.Section)))
                {
                    // Filtering applies at this level only; flyweight children list all of their
                    // source's children.
                    yield return CreateChildFromSourceChild(child, DataMemberResolver, this);
                }
            }
        }

        /// <summary>
        /// Chooses by the UDT flag: a UDT-typed member gets {None}, any other gets {Input, Output,
        /// InOut, Static}. The returned set is static and shared.
        /// </summary>
        private HashSet<Section> InitAllowedSections(bool isUdt)
        {
            return isUdt ? s_AllowedSectionsForUdt : s_AllowedSectionsForMultiInstance;
        }

        /// <summary>
        /// Multi-instance source children get a LazyDerivedInterfaceMember, which resolves its
        /// block later; all others get a flyweight. When name is given it overrides the flyweight's
        /// reported Name, and it is ignored in the lazy case.
        /// </summary>
        private static ICompileInterfaceMember CreateChildFromSourceChild([NotNull] T sourceChild, [NotNull] IDataMemberResolver dataMemberResolver,
            [NotNull] ICompileInterfaceMember parent, string name = null)
        {
            if (sourceChild.IsMultiInstance)
            {
                return new LazyDerivedInterfaceMember(dataMemberResolver, parent, sourceChild);
            }
            return new FlyweightDerivedInterfaceMember(dataMemberResolver, parent, sourceChild, name);
        }

        /// <summary>
        /// With a block, the resolver's UnResolve result decides: if it returns this member, the
        /// base position is used, otherwise the resolved member's position. Without a block, only
        /// UDT members or members of a UDT type interface have a position; any other member throws
        /// NotSupportedException.
        /// </summary>
        public override uint LocalPosition
        {
            get
            {
                if (HasBlock)
                {
                    var resolved = DataMemberResolver.UnResolve(this);
                    return resolved.Equals(this) ? base.LocalPosition : resolved.LocalPosition;
                }
                if (IsUdt || IsMemberOfUdtTypeInterface)
                {
                    return base.LocalPosition;
                }
                throw new System.NotSupportedException("CompileInterfaceMember is neither a udt nor member of a block!");
            }
        }

        public override ICompileInterfaceMember GetChildByNameOrDefault(string childName)
        {
            if (SuppressChildren)
            {
                return null;
            }
            // Unlike Children, name lookup applies no section filter, so it can return a child
            // that enumeration would skip.
            var sourceChild = m_Source.GetChildByNameOrDefault(childName);
            if (sourceChild == null)
            {
                return null;
            }
            // The requested name is passed on, so the flyweight reports it as its Name.
            return CreateChildFromSourceChild(sourceChild, DataMemberResolver, this, childName);
        }

        public override ICompileInterfaceMember GetChildByArrayIndexOrDefault(int[] index)
        {
            if (SuppressChildren)
            {
                return null;
            }
            // Array lookup neither filters by section nor passes a name.
            var sourceChild = m_Source.GetChildByArrayIndexOrDefault(index);
            if (sourceChild == null)
            {
                return null;
            }
            return CreateChildFromSourceChild(sourceChild, DataMemberResolver, this);
        }

        /// <summary>
        /// Wraps one source child: each descriptive property reads straight through to that child,
        /// while HasBlock and the block come from the parent.
        /// </summary>
        [DebuggerDisplay("{FullPath}")]
        private class FlyweightDerivedInterfaceMember : CompileInterfaceMemberComposition
        {
            private readonly T m_SourceChild;
            private readonly IContainedMembersBase<T> m_Source;
            private readonly string m_Name;

            public FlyweightDerivedInterfaceMember([NotNull] IDataMemberResolver dataMemberResolver, [NotNull] ICompileInterfaceMember parent, [NotNull] T sourceChild, string name)
                : base(dataMemberResolver, parent)
            {
                m_SourceChild = sourceChild;
                // The source child doubles as the container of its own children; the cast throws
                // if T does not also implement IContainedMembersBase<T>.
                m_Source = (IContainedMembersBase<T>)sourceChild;
                m_Name = name;
            }

            public override Section Section { get { return m_SourceChild.Section; } }
            public override bool HasBlock { get { return Parent.HasBlock; } }
            public override IUdt Udt { get { return m_SourceChild.Udt; } }
            public override bool IsUdt { get { return m_SourceChild.IsUdt; } }
            public override IUdt RelatedUdtFromTypeInterface { get { return m_SourceChild.RelatedUdtFromTypeInterface; } }
            public override bool IsMemberOfUdtTypeInterface { get { return m_SourceChild.IsMemberOfUdtTypeInterface; } }
            public override bool TryGetUdtFromRelatedTypeInterface(out IUdt udt) { return m_SourceChild.TryGetUdtFromRelatedTypeInterface(out udt); }
            public override bool IsMultiInstance { get { return m_SourceChild.IsMultiInstance; } }
            public override bool TryGetMultiInstanceBlock(out IOfflineBlockBase multiInstanceBlock) { return m_SourceChild.TryGetMultiInstanceBlock(out multiInstanceBlock); }

            public override ICompileInterfaceMember GetChildByNameOrDefault(string childName)
            {
                if (SuppressChildren)
                {
                    return null;
                }
                var sourceChild = m_Source.GetChildByNameOrDefault(childName);
                if (sourceChild == null)
                {
                    return null;
                }
                // Nested lookups pass no name, so deeper flyweights report the source child's own
                // name.
                return CreateChildFromSourceChild(sourceChild, DataMemberResolver, this);
            }

            public override ICompileInterfaceMember GetChildByArrayIndexOrDefault(int[] index)
            {
                if (SuppressChildren)
                {
                    return null;
                }
                var sourceChild = m_Source.GetChildByArrayIndexOrDefault(index);
                if (sourceChild == null)
                {
                    return null;
                }
                return CreateChildFromSourceChild(sourceChild, DataMemberResolver, this);
            }

            /// <summary>
            /// Falls back to the source name when no override was given.
            /// </summary>
            public override string Name { get { return m_Name ?? m_SourceChild.Name; } }
            public override ITypeData TypeData { get { return m_SourceChild.TypeData; } }

            /// <summary>
            /// The block is always the parent's, never the source child's.
            /// </summary>
            protected override bool TryGetBlock(out IOfflineBlockBase fBlock)
            {
                var hasBlock = Parent.HasBlock;
                fBlock = hasBlock ? Parent.Block : null;
                return hasBlock;
            }

            public override DataMemberContext DataMemberContext { get { return m_SourceChild.DataMemberContext; } }
            public override int[][] ArrayIndices { get { return m_SourceChild.ArrayIndices; } }
            public override string ArrayName { get { return m_SourceChild.ArrayName; } }
            public override bool IsReferenceOnlyMember { get { return m_SourceChild.IsReferenceOnlyMember; } }

            public override IEnumerable<ICompileInterfaceMember> Children
            {
                get
                {
                    if (SuppressChildren)
                    {
                        yield break;
                    }
                    // No section filter at this level: every source child is wrapped.
                    foreach (var child in m_Source.Children)
                    {
                        yield return CreateChildFromSourceChild(child, DataMemberResolver, this);
                    }
                }
            }
        }
    }
}
