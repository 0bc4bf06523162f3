/*
 * Exposes a member's comment as a bindable string property. A read prefers the comment stored on
 * the element itself and, unless defaults are hidden, falls back to the data type's comment or to
 * a document comment. IsPromptText and PromptText report that fallback separately from the value.
 * Writes go to Member.SetComment in the culture in use. While events are registered, the adapter
 * holds an undo/redo subscription for the member's ID. When an open-mode provider was obtained, it
 * also follows open-mode changes: it syncs the member view and raises a full property change.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    using System;
    using System.ComponentModel;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Source;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// Representation of a comment property.
    /// </summary>
    sealed internal class CommentProperty : MemberPropertyAdapter<string>
    {
        readonly CommentPartManager              m_CommentPartManager;
        /// <summary>
        /// Optional fixed culture; when null, CultureToBeUsed falls back to the manager's global
        /// editing culture for every read and write.
        /// </summary>
        readonly System.Globalization.CultureInfo                m_CustomCulture;
        /// <summary>
        /// When true, the data-type fallback is suppressed in PropertyValue, IsPromptText and
        /// PromptText alike.
        /// </summary>
        readonly bool                           m_HideDefaults;
        /// <summary>
        /// Assigned only in the constructor, and only for a custom culture outside a library
        /// environment; null turns off all open-mode tracking in RegisterEvents and UpdateOpenMode.
        /// </summary>
        readonly IOpenModeProvider              m_OpenModeProvider;
        /// <summary>
        /// Last adopted open mode; null until the first successful UpdateOpenMode, so the first
        /// check always adopts the provider's mode.
        /// </summary>
        IOpenMode                               m_OpenMode;
        /// <summary>
        /// Undo/redo subscription kept between register and unregister; its non-null state also
        /// decides whether the open-mode handler is removed on unregister.
        /// </summary>
        System.IDisposable                      m_Registration;

        #region Properties

        /// <summary>
        /// Gets the culture info to be used.
        /// </summary>
        /// <value>
        /// The culture info to be used.
        /// </value>
        System.Globalization.CultureInfo CultureToBeUsed
        {
            // Evaluated on each access, so without a custom culture a change of the global editing
            // culture is picked up by the next read or write.
            get { return m_CustomCulture ?? m_CommentPartManager.GlobalEditingCulture; }
        }

        #endregion

        public CommentProperty ( UiObjectMember container, bool hideDefaultComments=false, System.Globalization.CultureInfo cultureInfo=null )
                :   base(container, MemberProperty.Comment, null, null)
        {
            IDeclaration                declaration = container.Declaration;

            m_CommentPartManager                     = declaration.CommentManager;
            m_HideDefaults                          = hideDefaultComments;
            m_CustomCulture                         = cultureInfo;

            // Open-mode tracking needs both a caller-supplied culture and a block outside the
            // library environment; otherwise the provider stays null.
            if  (cultureInfo != null && !(declaration.CoreObject.IsInsideLibaryEnvironment()))
            {
                m_OpenModeProvider = declaration.BlockLogicObject.GetLanguageService<IOpenModeProvider> ();
            }
        }

        /// <summary>
        /// Gets or sets the actual property value.
        /// </summary>
        /// <value>
        /// The actual property value.
        /// </value>
        public override object PropertyValue
        {
            get
            {
                if (Member.IsDisposed)
                {
                    return null;
                }

                // The element's own comment wins; an element comment that is present is returned
                // even when defaults are hidden.
                string      comment     = GetComment (CommentSource.Element);

                if (comment != null)
                {
                    return comment;
                }

                if (m_HideDefaults)
                {
                    return null;
                }

                // Reached only when the element has no comment and defaults are shown; GetComment
                // may still fall back further to the document comment.
                string      typeDefaultComment  = GetComment (CommentSource.DataType);

                return typeDefaultComment;
            }

            set
            {
                if  (Member.IsDisposed)
                {
                    // A write to a disposed member is dropped, and the MemberDisposed flag is
                    // OR-ed into the view elements instead.
                    Member.MemberViewPrivate.ViewElements |= ViewElements.MemberDisposed;
                    return;
                }

                // Non-string values are stored through ToString; null passes through as a null
                // comment.
                string  commentToBeSet = value != null ? value.ToString() : null;

                Member.SetComment (commentToBeSet, CultureToBeUsed, true);
            }
        }

        /// <summary>
        /// Returns true if value is prompt text
        /// </summary>
        /// <param name="typeDescriptorContext"></param>
        /// <returns></returns>
        public override bool  IsPromptText (ITypeDescriptorContext typeDescriptorContext)
        {
            if (Member.IsDisposed)
            {
                return false;
            }

            if (m_HideDefaults)
            {
                return false;
            }

            // Mirrors the PropertyValue getter, so this returns true exactly when the shown value
            // would be the data-type fallback rather than the element's own comment.
            string      comment      = GetComment (CommentSource.Element);

            if (comment != null)
            {
                return false;
            }

            comment  = GetComment (CommentSource.DataType);

            return  comment != null;
        }

		/// <summary>
        /// Returns the prompt text
        /// </summary>
        /// <value>
        /// The promop text
        /// </value>
		public override string PromptText
		{
			get
			{
                if  (Member.IsDisposed || m_HideDefaults)
                {
                    return null;
                }

                string      comment      = GetComment (CommentSource.DataType);

                // Long fallbacks are clipped to a fixed length: a 5000-character comment keeps its
                // first 4757 characters plus "...", 4760 in total.
                if ((comment != null) && (comment.Length > 4760))
                {
                    comment = comment.Remove (4757) + "...";
                }

                return comment;
			}
			// The prompt is derived from the data type and can't be assigned; assignments are
			// ignored.
			set { }
		}

        public override bool ReadOnly
        {
            get
            {
                // ReadOnly is computed here without the base rule. Editing needs a changeable,
                // non-comment-read-only member, plus an instance DB, an external type or a member
                // that isn't user read-only. Even then the result equals the textual-view check: a
                // textual view stays read-only and any other view is editable.
                if  (Member.IsChangeable (PropertyName) && !Member.IsCommentUserReadOnly)
                {
                    if  (Member.Declaration.IsInstanceDB ||
                         Member.InsideExternalType() ||
                         !Member.IsUserReadOnly)
                    {
                        return Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualView (Member.MemberViewPrivate.BlockBL);
                    }
                }

                return true;
            }
        }

        protected override void  RegisterEvents (bool register)
        {
            base.RegisterEvents (register);

            if (register)
            {
                // Subscribed before the open-mode check, so the undo/redo subscription exists even
                // when there is no provider.
                m_Registration = m_CommentPartManager.SubscribeForUndoRedoEvents (Member.MemberID);

                if (m_OpenModeProvider == null)
                {
                    return;
                }

                m_OpenModeProvider.OpenModeChanged += OnOpenModeChanged;
                // UpdateOpenMode must run first so that m_OpenMode is set before the view is
                // synced with it.
                UpdateOpenMode ();
                Member.MemberViewPrivate.SyncViewWithOpenMode (m_OpenMode, GlobalContext.DisableBlockInterfaceContextValidation);
            }
            else
            {
                // Unregistering without a prior registration does nothing, including the open-mode
                // handler removal.
                if (m_Registration != null)
                {
                    m_Registration.Dispose();
                    m_Registration = null;

                    if (m_OpenModeProvider != null)
                    {
                        m_OpenModeProvider.OpenModeChanged -= OnOpenModeChanged;
                    }
                }
            }
        }

        private void OnOpenModeChanged (object sender, EventArgs e)
        {
            // Events whose mode state equals the adopted one are ignored, so the view sync and the
            // full refresh run only on a real state change.
            if (!UpdateOpenMode ())
            {
                return;
            }

            Member.MemberViewPrivate.SyncViewWithOpenMode (m_OpenMode, GlobalContext.DisableBlockInterfaceContextValidation);
            FirePropertyChangedEvent (PropertyChangedReason.All);
        }

        private bool UpdateOpenMode ()
        {
            if (m_OpenModeProvider == null)
            {
                return false;
            }

            IOpenMode   openMode    = m_OpenModeProvider.GetOpenMode ();
            // Compares only State; a new open-mode object with the same state is not adopted and
            // reports false.
            if (m_OpenMode != null && (openMode.State == m_OpenMode.State))
            {
                return false;
            }

            m_OpenMode = openMode;
            return true;
        }

        /// <summary>
        /// Gets the comment from the given source
        /// </summary>
        /// <param name="commentSource">The comment source.</param>
        /// <returns>The requested comment or null if no comment was found.</returns>
        private string  GetComment(CommentSource commentSource)
        {
            // Comments come back as a per-culture text attribute, indexed with the same culture
            // used for the lookup.
            CoreTextAttribute   resultAttribute = m_CommentPartManager.GetComments (Member, commentSource, CultureToBeUsed, false);
            if (resultAttribute != null)
            {
                return resultAttribute[CultureToBeUsed];
            }
            else
            {
                // The document comment is a fallback only for the data-type source, and an empty
                // document comment counts as no comment.
                if (commentSource.HasFlag (CommentSource.DataType))
                {
                    string documentComment = m_CommentPartManager.GetDocumentComment (Member);
                    if (!string.IsNullOrEmpty (documentComment))
                    {
                        return documentComment;
                    }
                }
            }

            return null;
        }
    }
}
