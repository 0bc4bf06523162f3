/*
 * Supplies the comment and the comment-binding adapters shown for a constant operand. The comment
 * comes from the linked tag for a global constant and from the block interface member for a local
 * constant; any other scope gives null. The tag is resolved once in the constructor from the
 * ident's tag reference, and the member is resolved only when the local-constant constructor is
 * used.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    internal class ConstantInfo : OperandInfo
    {
        private readonly global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant m_Constant;

        /// <summary>
        /// Null when the ident has no tag reference or when that reference yields no IBLTag
        /// service.
        /// </summary>
        private readonly global::Siemens.Automation.DomainServices.IBLTag m_Tag;

        /// <summary>
        /// Set only by the ILocalConstant constructor and left null when the object is built from a
        /// plain IConstant, so a local-scope constant then has no comment.
        /// </summary>
        private readonly global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember m_Member;

        public ConstantInfo(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant ident)
            : base(ident)
        {
            if (ident == null)
            {
                throw new global::System.ArgumentNullException("ident");
            }
            m_Constant = ident;
            m_Tag = TagInfoBase.GetTag(ident.TagRef);
        }

        /// <summary>
        /// Runs the IConstant constructor first, so the tag lookup and its null check happen before
        /// the member is read.
        /// </summary>
        public ConstantInfo(global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.ILocalConstant ident)
            : this((global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)ident)
        {
            if (ident == null)
            {
                throw new global::System.ArgumentNullException("ident");
            }
            m_Member = ident.GetMember();
        }

        public override string Comment
        {
            get
            {
                string result = null;
                global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope = m_Constant.Scope;
                if (scope != global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.GlobalConstant)
                {
                    if (scope == global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.LocalConstant && m_Member != null)
                    {
                        result = m_Member.Comment;
                    }
                }
                else if (m_Tag != null)
                {
                    result = TagInfoBase.GetTagComment(m_Tag);
                }

                return result;
            }
        }

        public override global::System.Collections.Generic.IEnumerable<global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter> HierarchicalCommentPropertyAdapters
        {
            get
            {
                // Without a tag, or when the tag is not a property container, this falls back to
                // the base value, which TagInfoBase defines as null.
                if (m_Tag == null)
                {
                    return base.HierarchicalCommentPropertyAdapters;
                }

                global::Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer = m_Tag as global::Siemens.Automation.Basics.DataBinding.IPropertyContainer;
                if (propertyContainer == null)
                {
                    return base.HierarchicalCommentPropertyAdapters;
                }

                // A one-element sequence holding whatever the container's indexer returns for the
                // tag comment key.
                return new global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter[1] { RetrieveCommentPropertyAdapter(propertyContainer) };
            }
        }

        private global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter RetrieveCommentPropertyAdapter(global::Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
            {
                return null;
            }

            return propertyContainer["Siemens.Automation.DomainServices.IBLTag.Comment"];
        }
    }
}
