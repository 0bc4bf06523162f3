/*
 * Common root for the tag-comment info objects. It holds the non-null ident, supplies null
 * defaults for Info, Comment and the comment adapters, and offers static helpers that resolve an
 * IBLTag from a tag reference and read its comment.
 */
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    internal abstract class TagInfoBase : ITagInfo
    {
        private readonly global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent m_Ident;

        public virtual global::System.Collections.Generic.IEnumerable<global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter> HierarchicalCommentPropertyAdapters => null;

        public global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Ident => m_Ident;

        public virtual string Name => m_Ident.Display();

        public virtual string Info => null;

        public virtual string Comment => null;

        /// <summary>
        /// Virtual, so subclasses that override only Comment still get a matching hierarchical
        /// comment.
        /// </summary>
        public virtual string HierarchicalComment => Comment;

        protected TagInfoBase(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            if (ident == null)
            {
                throw new global::System.ArgumentNullException("ident");
            }

            m_Ident = ident;
        }

        /// <summary>
        /// Returns null when the reference is null or is not an IServiceProvider. Otherwise it
        /// returns whatever the provider gives for IBLTag.
        /// </summary>
        protected static global::Siemens.Automation.DomainServices.IBLTag GetTag(global::Siemens.Automation.ObjectFrame.ICoreObject tagRef)
        {
            if (tagRef == null)
            {
                return null;
            }

            if (!(tagRef is global::System.IServiceProvider serviceProvider))
            {
                return null;
            }

            return serviceProvider.GetService<global::Siemens.Automation.DomainServices.IBLTag>();
        }

        /// <summary>
        /// Returns an empty string rather than null for a missing tag.
        /// </summary>
        protected static string GetTagComment(global::Siemens.Automation.DomainServices.IBLTag tag)
        {
            if (tag == null)
            {
                return string.Empty;
            }

            return tag.Comment;
        }
    }
}
