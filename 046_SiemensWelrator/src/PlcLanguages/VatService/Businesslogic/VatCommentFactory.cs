using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Util;

using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// Encapsulates the creation of comments belonging to application levels.
    /// </summary>
    internal sealed class VatCommentFactory
    {
        private IWorkingContext m_WorkingContext;

        internal IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        /// <summary>
        /// Creates a new <code>VatCommentFactory</code> object.
        /// </summary>
        /// <param name="workingContext">the working context to use for creating comments.</param>
        public VatCommentFactory(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext;
        }

        /// <summary>
        /// Creates a new comment that is added to the passed parent object. The comment type will be Category 3.
        /// </summary>
        /// <param name="context">The context of the parent object where the comment is created in.</param>
        /// <param name="parent">The parent object where to create the comment in.</param>
        /// <param name="multiLine"><code>true</code> if the returned comment is to have multiple text lines; otherwise the created comment can only have one text line.</param>
        /// <param name="childRelationId">The relation type between parent and child.</param>
        /// <returns>The new comment object.</returns>
        internal ICoreText CreateComment(ICoreContext context, ICoreObject parent, bool multiLine, int childRelationId)
        {
            // Throws if no category can be obtained, so callers never receive an uncategorized
            // comment.
            ICoreObject category = CommentUtilities.GetOrCreateCategory(context, multiLine);
            if (category == null)
            {
                throw new VatServiceException("Cannot obtain the comment category from the project.");
            }

            return CreateCategorizedCoreText(context, parent, category, childRelationId);
        }

        /// <summary>
        /// Creates a new comment containing the passed text value. The comment is added to the passed parent object. The comment type will be Category 3.
        /// </summary>
        /// <param name="context">The context of the parent object where the comment is created in.</param>
        /// <param name="parent">The parent object where the create the comment in.</param>
        /// <param name="multiLine"><code>true</code> if the returned comment is to have multiple text lines; otherwise the created comment can only have one text line.</param>
        /// <param name="childRelationId">The relation type between parent and child.</param>
        /// <param name="value">The comment text aligned to the default language of the project.</param>
        /// <returns>The new comment object.</returns>
        internal ICoreText CreateComment(ICoreContext context, ICoreObject parent, bool multiLine, int childRelationId,
                                          string value)
        {
            ICoreText text = CreateComment(context, parent, multiLine, childRelationId);
            // The text is stored under the default language of the loaded core context, not of the
            // context passed in.
            ICoreContext coreContext =
                (ICoreContext)(WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext"));
            text[coreContext.DefaultLanguage] = value;

            return text;
        }

        /// <summary>
        /// Creates a new comment containing the passed text value aligned to the specified language. The comment is added to the passed parent object. The comment type will be Category 3.
        /// </summary>
        /// <param name="context">The context of the parent object where the comment is created in.</param>
        /// <param name="parent">The parent object where the create the comment in.</param>
        /// <param name="multiLine"><code>true</code> if the returned comment is to have multiple text lines; otherwise the created comment can only have one text line.</param>
        /// <param name="childRelationId">The relation type between parent and child.</param>
        /// <param name="value">The comment text,</param>
        /// <param name="language">The language the comment text belongs to.</param>
        /// <returns>The new comment object.</returns>
        internal ICoreText CreateComment(ICoreContext context, ICoreObject parent, bool multiLine, int childRelationId,
                                          string value, CultureInfo language)
        {
            ICoreText text = CreateComment(context, parent, multiLine, childRelationId);
            text[language] = value;

            return text;
        }

        /// <summary>
        /// Creates a new comment attribute for a comment containing the passed text value aligned to the specified language. The comment is added to the passed parent object. The comment type will be Category 3.
        /// </summary>
        /// <param name="parent">The parent object where the create the comment in.</param>
        /// <param name="value">The comment text,</param>
        /// <param name="language">The language the comment text belongs to.</param>
        /// <returns>The new comment object.</returns>
        internal CoreTextAttribute CreateCommentAttribute(ICoreObject parent, bool multiLine, string value, CultureInfo language)
        {
            // The parent's own context chooses the category; the new attribute replaces the
            // parent's current comment attribute.
            ICoreObject category = CommentUtilities.GetOrCreateCategory(parent.Context, multiLine);
            if (category == null)
            {
                throw new VatServiceException("Cannot obtain the comment category from the project.");
            }
            CoreTextAttribute attr = CreateCategorizedCoreTextAttribute(category);
            attr[language] = value;
            ((ICoreAttributes)parent.GetAttributeSet(typeof(ICoreAttributes))).Comment = attr;

            return attr;

        }

        /// <summary>
        /// Creates a new comment attribute
        /// </summary>
        /// <param name="parent">The parent object where the create the comment in.</param>
        /// <param name="value">The comment text,</param>
        /// <param name="language">The language the comment text belongs to.</param>
        /// <returns>The new comment object.</returns>
        internal ICoreTextDataAccess CreateCommentAttribute(ICoreContext context, bool multiLine, string value, CultureInfo language)
        {
            ICoreTextDataAccess attr = CreateCommentAttribute(context, multiLine);
            // A null or empty value leaves the language entry unset instead of storing an empty
            // text.
            if (!string.IsNullOrEmpty(value))
            {
                attr[language] = value;
            }

            return attr;

        }
        /// <summary>
        /// Creates a new comment attribute
        /// </summary>
        /// <param name="coreContext">The context of the comment</param>
        /// <param name="multiLine">Is the comment multiline?</param>
        /// <returns>The new comment attribute</returns>
        internal static CoreTextAttribute CreateCommentAttribute(ICoreContext coreContext, bool multiLine)
        {
            ICoreObject category = CommentUtilities.GetOrCreateCategory(coreContext, multiLine);
            if (category == null)
            {
                throw new VatServiceException("Cannot obtain the comment category from the project.");
            }

            CoreTextAttribute attr = CreateCategorizedCoreTextAttribute(category);

            return attr;
        }

        /// <summary>
        /// Updates the <see cref="ICoreText.Category"/> of the passed comment.
        /// </summary>
        /// <param name="coreText">The comment in which the category shall be updated.</param>
        /// <param name="repair"><c>true</c>, if the comment shall be repaired. In this case, if the comment has a category assigned, it will be removed. </param>
        /// <returns><c>True</c> if a category property of the comment has been updated (e.g. if the comment had the wrong category assigned or if the comment was repaired).</returns>
        internal bool UpdateCommentCategory(ICoreText coreText, bool repair)
        {
            ICoreObject category = null;
            // A category is looked up only when repairing; otherwise null is passed, and only a
            // missing category counts as a change.
            if (repair)
            {
                category = CommentUtilities.GetOrCreateCategory(((ICoreObject)coreText).Context, false);
            }
            return UpdateCommentCategory(coreText, category, repair);
        }

        #region internal helper functions

        /// <summary>
        /// Creates a new comment attribute pointing to a comment category.
        /// </summary>
        /// <param name="category">The comment category of the comments.</param>
        /// <returns>A new comment attribute.</returns>
        private static CoreTextAttribute CreateCategorizedCoreTextAttribute(ICoreObject category)
        {
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            return CoreTextAttribute.CreateInstance(category);
        }

        /// <summary>
        /// Creates a new comment placed into a parent object.
        /// </summary>
        /// <param name="context">The context of the parent object where the comment is created in.</param>
        /// <param name="parent">The parent object where to create the comment in.</param>
        /// <param name="category">The comment category.</param>
        /// <param name="childRelationId">The relation type between parent and child.</param>
        /// <returns>A new comment object.</returns>
        private static ICoreText CreateCategorizedCoreText(ICoreContext context, ICoreObject parent, ICoreObject category, int childRelationId)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            else if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            CreateParams createParams = new CreateParams();

            // The initializer maps the ICoreText type to its property values, so the category is
            // set when the object is created.
            IDictionary settings = new Hashtable(1);
            IDictionary settingsType = new Hashtable(1);
            settings.Add(typeof(ICoreText), settingsType);
            settingsType.Add("Category", category);
            createParams.Initializer = settings;


            // A transient category gives a transient comment, so the comment is not persisted
            // while its category is not.
            createParams.Transient = category.IsTransient;
            createParams.ChildRelationId = (RelationId)childRelationId;

            return CoreText.CreateInstance(context, parent, createParams);
        }

        /// <summary>
        /// Updates the <see cref="ICoreText.Category"/> of the passed comment.
        /// </summary>
        /// <param name="coreText">The comment in which the category shall be updated.</param>
        /// <param name="category">The category that shall be set if the comment had another category previously. </param>
        /// <param name="repair"><c>true</c>, if the comment shall be repaired. In this case, if the comment has a category assigned, it will be removed. </param>
        /// <returns><c>True</c> if a category property of the comment has been updated (e.g. if the comment had the wrong category assigned or if the comment was repaired).</returns>
        private static bool UpdateCommentCategory(ICoreText coreText, ICoreObject category, bool repair)
        {
            if (coreText == null)
            {
                throw new ArgumentNullException("coreText");
            }
            if (repair && category == null)
            {
                throw new ArgumentNullException("category", "A valid category must be passed, if the comment shall be repaired." );
            }

            bool changed = false;
            // With repair off nothing is written; the result only reports whether the category is
            // missing or differs.
            if (coreText.Category == null || category != null && coreText.Category != category )
            {
                if (repair)
                {
                    coreText.Category = category;
                }
                changed = true;
            }
            return changed;
        }

        #endregion
    }
}
