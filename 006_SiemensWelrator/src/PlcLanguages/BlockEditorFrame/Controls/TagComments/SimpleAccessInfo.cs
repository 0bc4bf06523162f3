/*
 * Builds the comments for a simple access that may be bound to a tag. When the ident's tag
 * reference resolves to an IBLTag, the tag comment replaces the first member comment and takes
 * over Comment and the bound comment property. Otherwise the SimaticStorageInfo behaviour applies
 * unchanged.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    internal class SimpleAccessInfo : SimaticStorageInfo
    {
        /// <summary>
        /// Assigned after the base constructor has run. That constructor reads no virtual member,
        /// so it never sees this field unset.
        /// </summary>
        private readonly global::Siemens.Automation.DomainServices.IBLTag m_Tag;

        /// <summary>
        /// Yields the tag comment, which may be null, as the only element when a tag exists, and
        /// nothing otherwise. It is evaluated lazily on each enumeration.
        /// </summary>
        private IEnumerable<string> TagComments
        {
            get
            {
                if (m_Tag != null)
                {
                    yield return m_Tag.Comment;
                }
            }
        }

        public SimpleAccessInfo(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess simpleAccess)
            : base(simpleAccess)
        {
            if (simpleAccess == null)
            {
                throw new global::System.ArgumentNullException("simpleAccess");
            }
            m_Tag = TagInfoBase.GetTag(simpleAccess.TagRef);
        }

        public override string Comment
        {
            get
            {
                // The tag's comment takes precedence over the interface member's.
                if (m_Tag != null)
                {
                    return m_Tag.Comment;
                }

                return m_Member?.Comment;
            }
        }

        protected override global::System.Collections.Generic.IList<string> MemberComments
        {
            get
            {
                global::System.Collections.Generic.IList<string> memberComments = base.MemberComments;
                if (m_Tag != null && memberComments.Count > 0)
                {
                    // With a tag, the first entry is dropped here and the tag comment is prepended in
                    // GetHierarchicalCommentsArray; with tag "T" and members [a, b] the result is
                    // [T, b].
                    memberComments.RemoveAt(0);
                }

                return memberComments;
            }
        }

        /// <summary>
        /// Uses the tag's property container when a tag exists, otherwise the member's. Both are
        /// read under the tag comment key, not the block interface key that the base class uses.
        /// </summary>
        protected override global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter CommentPropertyAdapter
        {
            get
            {
                global::Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer = ((m_Tag != null) ? m_Tag.GetService<global::Siemens.Automation.Basics.DataBinding.IPropertyContainer>() : m_Member?.GetService<global::Siemens.Automation.Basics.DataBinding.IPropertyContainer>());
                if (propertyContainer == null)
                {
                    return null;
                }

                return propertyContainer["Siemens.Automation.DomainServices.IBLTag.Comment"];
            }
        }

        /// <summary>
        /// The base array is built from the overridden MemberComments, so with tag "T" and members
        /// [a, b] HierarchicalComment yields "b (T)". Without a tag, only the member comments
        /// remain.
        /// </summary>
        protected override string[] GetHierarchicalCommentsArray()
        {
            return global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Concat(TagComments, base.GetHierarchicalCommentsArray()));
        }
    }
}
