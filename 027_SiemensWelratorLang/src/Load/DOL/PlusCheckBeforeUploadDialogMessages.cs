namespace Siemens.Welrator.Lang.Load.DOL
{
    using System;
    using System.Collections.Generic;
    using Automation.DomainModel;
    using Automation.DomainServices;
    using Automation.ObjectFrame;
    using BlockLogic.DOL.Online.Plus.Download;
    using BlockLogic.DOL.Online.Plus.Upload;
    using Model.Blocks;
    using Model.Online.Documents;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.Online;
    using PlcLanguages.SoftwareBracket;
    using PlcLanguages.Utilities;
    using PlcLanguages.Utilities.Toolbox;
    using PlcLanguages.Utilities.Toolbox.Extensions;
    using Types.DOLExternal.TypeSystem;
    using Toolbox = PlcLanguages.Utilities.Toolbox.CoreExtensions;

    /// <summary>
    /// Provides functions to manage messages displayed before the upload dialog.
    /// </summary>
    internal class PlusCheckBeforeUploadDialogMessages : IPlusCheckBeforeUploadDialogMessages
    {
        private readonly ILoadMessageHeadline m_LoadMessageHeadline;
        /// <summary>
        /// Every message, headline and sub category posted by this class uses this one category
        /// key, so the dialog files them all under block logic feedback.
        /// </summary>
        private const string m_FeedbackBlockLogic = "FeedbackBlocklogic";

        /// <summary>
        /// Initializes a new instance of the PlusCheckBeforeUploadDialogMessages class.
        /// </summary>
        /// <param name="loadMessageHeadline">Object for load message administration.</param>
        internal PlusCheckBeforeUploadDialogMessages(ILoadMessageHeadline loadMessageHeadline)
        {
            m_LoadMessageHeadline = loadMessageHeadline ?? throw new ArgumentNullException("loadMessageHeadline");
        }


        /// <summary>
        /// Add a message to the current banner line at message category Block Logic.
        /// </summary>
        public ILoadMessage AddMessage(ICoreObject affectedObject, string headlineId, string messageId, params string[] arguments)
        {
            ILoadMessage newLoadMessage;

            ILoadMessageCategoryLine lineToAdd = GetOrCreateCategoryLine(headlineId);

            newLoadMessage = lineToAdd.AddMessage(
                affectedObject,
                m_FeedbackBlockLogic,
                messageId,
                arguments);

            return newLoadMessage;
        }

        /// <summary>
        /// Add a message to the current banner line at message category Block Logic.
        /// </summary>
        public ILoadMessage AddMessage(
            ICoreObject affectedObject,
            string headlineId,
            string messageId,
            string[] arguments,
            CheckAgain recheckCallback)
        {
            ILoadMessage loadMessage;

            ILoadMessageCategoryLine lineToAdd = GetOrCreateCategoryLine(headlineId);

            loadMessage = lineToAdd.AddMessage(
                affectedObject,
                m_FeedbackBlockLogic,
                messageId,
                arguments,
                recheckCallback);

            return loadMessage;
        }

        /// <summary>
        /// Add a message to a specified banner line at category Block Logic.
        /// </summary>
        public ILoadMessage AddMessage(
            ICoreObject affectedObject,
            ILoadMessageCategoryLine headline,
            string messageId,
            string[] arguments,
            CheckAgain recheckCallback)
        {
            ILoadMessage loadMessage = headline.AddMessage(
                affectedObject,
                m_FeedbackBlockLogic,
                messageId,
                arguments,
                recheckCallback);

            return loadMessage;
        }


        /// <summary>
        /// Posts one parent message whose detail is a read-only, expanded sub category listing one
        /// disabled entry per argument.
        /// </summary>
        public ILoadMessage AddMessage(
                ICoreObject affectedObject,
                string headlineId,
                string messageId,
                string subCategoryId,
                string subCategoryMessageId,
                List<string> arguments)
        {
            ILoadMessageCategoryLine category = GetOrCreateCategoryLine(headlineId);

            // The parent message carries no arguments of its own; the list of values appears only
            // in the sub category below it.
            ILoadMessage loadMessage = category.AddMessage(affectedObject, m_FeedbackBlockLogic, messageId, null);

            // Expanding and locking the headline keeps the per-argument list visible and
            // unchangeable by the user.
            category.Expanded = true;
            category.ReadOnly = true;

            ILoadMessageCategoryLine subCategory = category.AddSubCategoryLine(m_FeedbackBlockLogic, subCategoryId);

            // An empty list still creates the sub category, just with no entries; a null list
            // throws here after the parent message was already added.
            foreach (string argument in arguments)
            {
                // Each entry has no affected object and is disabled, so it is only an
                // informational line, not something the user can select.
                ILoadMessage subLoadMessage = subCategory.AddMessage(null, m_FeedbackBlockLogic, subCategoryMessageId, new[] { argument });
                subLoadMessage.Enabled = false;
            }

            return loadMessage;
        }

        /// <summary>
        /// Sets the error flag of the message headline.
        /// </summary>
        /// <param name="message">An existing message.</param>
        public void AssignErrorState(ILoadMessage message)
        {
            // The state is set on the parent headline, not on the message itself, so it applies to
            // every message under that headline.
            message.Parent.ReadyForLoad = LoadMessageStatus.Error;
        }

        /// <summary>
        /// Sets the request flag of the message headline.
        /// </summary>
        /// <param name="message">An existing message.</param>
        public void AssignRequestState(ILoadMessage message)
        {
            message.Parent.ReadyForLoad = LoadMessageStatus.Request;
        }

        /// <summary>
        /// Return an existing or create a new banner line with the identified headline.
        /// </summary>
        /// <param name="headlineId">Identifies the headline.</param>
        /// <returns>A new added or an existing headline.</returns>
        public ILoadMessageCategoryLine GetOrCreateCategoryLine(string headlineId)
        {
            // The headline id doubles as the lookup key and the display text id, so repeated calls
            // with the same id reuse one line instead of stacking duplicates.
            ILoadMessageCategoryLine lineToAdd = m_LoadMessageHeadline[headlineId];

            if (lineToAdd == null)
            {
                lineToAdd = m_LoadMessageHeadline.AddCategoryLine(
                    headlineId,
                    m_FeedbackBlockLogic,
                    headlineId);
            }

            return lineToAdd;
        }

        public void ExpandCategoryLine(ILoadMessageCategoryLine headLine)
        {
            headLine.Expanded = true;
        }
    }
}
