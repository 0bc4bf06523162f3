/*
 * Exposes the children of a member or member view as IMemberStructureData, wrapping each child
 * through the supplied factory with this container's view flags. The hidden base case applies when
 * the parent is a view whose base member is not user visible. Enumeration and name lookup then
 * skip that base, and Count, the indexer and IndexOf shift positions by one, so visible index 0 is
 * child index 1. Library elements can also hide all their children, a check that is computed once
 * and cached. Each read of Parent rewraps the parent with the all-array-elements flag removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using static Siemens.Welrator.Lang.BlockInterface.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// Implementation of IMemberStructureDataContainer working on read elementary structure objects through interface <see cref="IMember"/> or <see cref="IMemberView"/>
    /// </summary>
    internal sealed class MemberStructureDataContainerUsingIMember : IMemberStructureDataContainer
    {
        private IMemberStructureDataFactory MemberStructureDataFactory { get; }
        private readonly IMemberContainer m_ParentMemberOrView;

        public MsdViewElements MsdViewElements { get; }

        public IMemberStructureDataBase Parent
        {
            get
            {
                // Only the IncludesAllArrayElements bit is cleared; all other flags pass through
                // to the parent wrapper unchanged.
                var msdViewElements = MsdViewElements & ~MsdViewElements.IncludesAllArrayElements; //parent elements are not arrays itself

                switch (m_ParentMemberOrView)
                {
                    case IMember member:
                        return MemberStructureDataFactory.Wrap(member, msdViewElements);
                    case IMemberView memberView:
                        return MemberStructureDataFactory.Wrap(memberView, msdViewElements);
                    // The constructor accepts any IMemberContainer, so a parent that is neither an
                    // IMember nor an IMemberView fails only here, when Parent, TypeData or IndexOf
                    // is used.
                    default:
                        throw new InvalidOperationException("unknown parent object");
                }
            }
        }

        public MemberStructureDataContainerUsingIMember(IMemberContainer parent, MsdViewElements msdViewElements, IMemberStructureDataFactory factory)
        {
            m_ParentMemberOrView = parent ?? throw new ArgumentNullException(nameof(parent));
            MsdViewElements = msdViewElements;
            MemberStructureDataFactory = factory ?? throw new ArgumentNullException(nameof(factory));

            var memberView = m_ParentMemberOrView as IMemberView;
            // Fixed at construction: true only for a view whose Base exists and is not user
            // visible. A plain IMember parent never hides a base.
            m_HiddenBase = memberView?.Base != null && !memberView.Base.IsUserVisible;
        }


        public IEnumerator<IMemberStructureData> GetEnumerator()
        {
            // HidesMembers is evaluated on the first enumeration, and when it is true nothing is
            // yielded.
            if (HidesMembers)
            {
                yield break;
            }

            foreach (var member in m_ParentMemberOrView)
            {
                if (m_HiddenBase && member.IsBase)
                {
                    continue;
                }
                var child = MemberStructureDataFactory.Wrap(member, MsdViewElements);
                // Children for which the factory returns null are skipped rather than yielded.
                if (child != null)
                {
                    yield return child;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The type data of the owner (member or view) whose children these are.
        /// </summary>
        public IUnifiedTypeData TypeData => Parent.TypeData;

        public IMemberStructureDataView MemberView => MemberStructureDataFactory.Wrap(m_ParentMemberOrView.MemberView, MsdViewElements);

        public int Count
        {
            get
            {
                // Hidden members report zero, except for arrays, whose children are still counted.
                if (HidesMembers && !m_ParentMemberOrView.TypeData.IsArray)
                {
                    return 0;
                }

                var count = m_ParentMemberOrView.ChildrenCount;

                if (!m_HiddenBase)
                {
                    return count;
                }

                // The hidden base is one of the parent's children, so it is subtracted: five
                // children with a hidden base give Count 4.
                return count - 1;
            }
        }

        /// <summary>
        /// Null until HidesMembers is first read, then holds the cached result of HidesMembersCore
        /// for the lifetime of this container.
        /// </summary>
        private bool? m_HidesMembers;

        private readonly bool m_HiddenBase;

        private bool HidesMembers
        {
            get
            {
                if (m_HidesMembers.HasValue)
                {
                    return m_HidesMembers.Value;
                }

                m_HidesMembers = HidesMembersCore;
                return m_HidesMembers.Value;
            }
        }

        private bool HidesMembersCore
        {
            get
            {

                var memberView = m_ParentMemberOrView as IMemberView;
                if (memberView != null)
                {
                    // For a view, the decision is left entirely to
                    // AllChildrenAreHiddenOfLibElement on the view.
                    return memberView.AllChildrenAreHiddenOfLibElement();
                }

                var member = m_ParentMemberOrView as IMember;

                var typeDef = member?.TypeData;

                // For a member, only a non-array external type can hide its children. Every other
                // member, and any parent that is neither a view nor a member, shows them.
                if (typeDef != null && typeDef.IsExternalType && !typeDef.IsArray) //hide child members for external types (except arrays)
                {
                    return member.AllChildrenAreHiddenOfLibElement();
                }

                return false;
            }
        }

 
        public IMemberStructureData this[int index]
        {
            get
            {
                // The bound is checked against the visible Count before the shift. With a hidden
                // base and Count 4, index 3 is valid and reads Children[4].
                if (index >= Count)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(index),
                        $"accessing {nameof(index)}={index} where {nameof(Count)}={Count}");
                }

                if (m_HiddenBase)
                {
                    index++;
                }

                var member = m_ParentMemberOrView.Children[index];
                return MemberStructureDataFactory.Wrap(member , MsdViewElements);        
            }
        }

        public bool Contains(IMemberStructureData member)
        {
            // A disposed parent reports that it contains nothing instead of touching its children.
            if (m_ParentMemberOrView.IsDisposed)
            {
                return false;
            }
            var result = m_ParentMemberOrView.Children.Contains(member.UnpackToIMember());
            return result;
        }

        public int IndexOf(IMemberStructureData member)
        {

            // The argument must be a MemberStructureDataUsingIMember; any other implementation
            // fails this cast.
            var unpackedMember = ((MemberStructureDataUsingIMember)member).Member;

            // The position is looked up in the children of the rewrapped parent: those of the
            // member when Parent wraps an IMember, otherwise those of the view.
            if (Parent is MemberStructureDataUsingIMember parentOfTyp1Implementation)//parent is typ1 implementation 
            {
                return ToVisibleIndex(parentOfTyp1Implementation.Member.Children.IndexOf(unpackedMember));
            }
            else
            {//root node / parent is view object
                return ToVisibleIndex(((MemberStructureDataViewUsingIMember)Parent).View.Children.IndexOf(unpackedMember));
            }

      
        }

        /// <summary>
        /// With a hidden base, child index 3 becomes visible index 2, and -1 (not found) stays -1.
        /// Without a hidden base the index is returned unchanged.
        /// </summary>
        private int ToVisibleIndex(int childIndex)
        {
            // The hidden base at child position 0 maps to -1, like a member that is not found.
            return m_HiddenBase && childIndex >= 0 ? childIndex - 1 : childIndex;
        }

        public IMemberStructureData FindByAccessPathPart(AccessPathPart newPathPart)
        {
            foreach (var member in m_ParentMemberOrView)
            {
                // Names match case-insensitively under the invariant culture. The first match
                // decides, and a match on the hidden base returns null instead of continuing the
                // search.
                if(member.Name.Equals(newPathPart.Name,StringComparison.InvariantCultureIgnoreCase))
                {
                    if (m_HiddenBase && member.IsBase)
                    {
                        return null;
                    }
                    return MemberStructureDataFactory.Wrap(member, MsdViewElements);
                }
            }

            return null;
        }

        public override string ToString()
        {
            return $"{nameof(MemberStructureDataContainerUsingIMember)} for {m_ParentMemberOrView}";
        }
    }
}
