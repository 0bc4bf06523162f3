/*
 * Gives access to a member's comment texts through the comment manager of its declaration. Both
 * declaration and member are fixed at construction and must be non-null, while the manager is read
 * from the declaration on every call. When the declaration has no manager, TryGetBrowsable returns
 * null and GetAdjustedMemberIdForArrayOfStruct returns MemberID.Empty.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.Services
{
    internal sealed class TextsBrowsableProvider : ITextsBrowsableProvider
    {
        private readonly IDeclaration m_Declaration;
        private readonly IMember m_Member;

        internal TextsBrowsableProvider(IDeclaration decl, IMember member)
        {
            if (decl == null)
            {
                throw new System.ArgumentNullException("decl");
            }
            if (ReferenceEquals(null, member))
            {
                throw new System.ArgumentNullException("member");
            }
            m_Declaration = decl;
            m_Member = member;
        }

        public IBrowsable TryGetBrowsable(bool includeInheritedComments)
        {
            CommentPartManager manager = TryGetCommentManager();
            return manager?.GetTextBrowsable(m_Member, includeInheritedComments);
        }

        public MemberID GetAdjustedMemberIdForArrayOfStruct()
        {
            CommentPartManager manager = TryGetCommentManager();
            if (manager != null)
            {
                return manager.GetAdjustedMemberIdForAosMember(m_Member);
            }
            return MemberID.Empty;
        }

        private CommentPartManager TryGetCommentManager()
        {
            // Nothing is cached here, so each call sees whatever manager the declaration holds at
            // that moment.
            return m_Declaration.CommentManager;
        }
    }
}
