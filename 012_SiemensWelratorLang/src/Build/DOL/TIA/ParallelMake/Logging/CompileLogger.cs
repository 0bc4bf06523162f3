/*
 * Wraps a feedback context for the compile of a single block so that messages without an explicit
 * parent are nested under one block message cell. The block cell is obtained lazily from the
 * supplied delegate the first time any logging call or the ParentMessageCell getter needs it. Most
 * interface members forward unchanged to the wrapped context. The logging overloads first ensure
 * the block cell exists and then pass it as the parent. LogResult either adds the final result
 * under a block cell that already has children, or replaces an empty or missing block cell with an
 * entry created by the second delegate.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Infrastructure.Bootstrap;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.Make.DOL.NotificationContext;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging
{
#pragma warning disable SIMATIC0144 // FeedbackContext ... should implement the interface IFeedbackContext
    /// <summary>
    /// ATTENTION: This class is not supposed to implement <see cref="IFeedbackContext"/>.
    /// However, as this logger will be used to pass to the make column suite to execute the compile operation with, the fact, that
    /// it implements the interface ensures, that if new suite functions are added, which are not implemented inside <see cref="CompileLogger"/>,
    /// the workflow will not compile.
    /// </summary>

    internal class CompileLogger : ICompileLogger, IFeedbackContext, PlcLanguages.BlockLogic.IIecplFeedbackContext
    {
        /// <summary>
        /// All four arguments are required. The first delegate maps the block name to the cell used
        /// as parent for ordinary messages. The second logs a result from block name, message id
        /// and parameters and returns the cell it created.
        /// </summary>
        public CompileLogger(IFeedbackContext feedbackContext, string blockName, Func<string, IMessageCell> funcGetOrCreateMessageCellForBlock,
            Func<string, string, object[], IMessageCell> funcLogBlockResultDirectly)
        {
            m_FeedbackContext = feedbackContext ?? throw new ArgumentNullException(nameof(feedbackContext));
            m_BlockName = blockName ?? throw new ArgumentNullException(nameof(blockName));
            m_FuncGetOrCreateMessageCellForBlock = funcGetOrCreateMessageCellForBlock
                ?? throw new ArgumentNullException(nameof(funcGetOrCreateMessageCellForBlock));
            m_FuncLogBlockResultDirectly = funcLogBlockResultDirectly
                ?? throw new ArgumentNullException(nameof(funcLogBlockResultDirectly));
        }

        /// <inheritdoc/>
        public void LogResult(string messageId, object[]? parameters = null)
        {
            // There are three cases. With no block cell, control goes straight to direct logging.
            // With a block cell that has children, the result is appended as one more child and
            // the cell is kept. With an empty block cell, the cell is detached and then replaced.
            // For example, after two warnings the result becomes the third child; if only the
            // ParentMessageCell getter created the cell, it is removed and the result entry takes
            // its place.
            if (BlockMessageExists)
            {
                if(m_BlockMessage != null && m_BlockMessage.HasChildren())
                {
                    // As LogResult is intended to be the final log result of the block and must not have "Check has errors" below (DOL-96453)
                    // we need to log an additional message relevant for the handling of the compile results in PlcMakeService.
                    LogMessage("FeedbackBlocklogic", messageId, parameters);
                    return;
                }

                // if block message is empty, we replace it with the result directly,
                // as this should be the only message under the NodeName message
                m_BlockMessage!.ParentMessage!.ChildrenMessage!.Remove(m_BlockMessage);
                m_BlockMessage = null;
            }
            // The returned cell becomes the new block cell, so later messages without a parent
            // nest under this result entry instead of triggering the lookup delegate again.
            m_BlockMessage = m_FuncLogBlockResultDirectly(m_BlockName, messageId, parameters);
        }

        /// <inheritdoc/>
        public void LogMessage(string serviceId, string messageId, params object[] parameters)
        {
            // Messages always need a parent here, so the block cell is created on demand; a null
            // serviceId falls back to the same default service id that LogResult uses.
            EnsureBlockMessageExists();
            var logMessageParams = new MessageCellParameters(null, parameters);
            m_FeedbackContext.Log(serviceId ?? "FeedbackBlocklogic", messageId, DisplayStrategy.DisplayInMessageWindow, logMessageParams, null, m_BlockMessage);
        }

        #region IFeedbackContext implementation

        public string Name { get => m_FeedbackContext.Name; set => m_FeedbackContext.Name = value;}
        public string Title => m_FeedbackContext.Title;
        public bool SilentMode { get => m_FeedbackContext.SilentMode; set => m_FeedbackContext.SilentMode = value; }
        public IMessageList ActiveMessageList { get => m_FeedbackContext.ActiveMessageList; set => m_FeedbackContext.ActiveMessageList = value; }
        public MultiLanguageString TitleMultiLanguageString { get => m_FeedbackContext.TitleMultiLanguageString; set => m_FeedbackContext.TitleMultiLanguageString = value; }
        public IMessageCell LastMessage => m_FeedbackContext.LastMessage;

        public IMessageList CreateMessageList() => m_FeedbackContext.CreateMessageList();
        public IMessageList InitActiveMessageList() => m_FeedbackContext.InitActiveMessageList();

        /// <summary>
        /// Unlike the next overload, this one has no parent argument and therefore always anchors
        /// under the block cell.
        /// </summary>
        public IMessageCell Log(string serviceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters parameters)
        {
            EnsureBlockMessageExists();
            return m_FeedbackContext.Log(serviceId, messageId, displayStrategy, parameters, null, m_BlockMessage);
        }
        public IMessageCell Log(string serviceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters parameters,
            string[]? attributes, IMessageCell? parent)
        {
            // The block cell is resolved only when no parent is given, so logging under an
            // explicit parent never creates an empty block entry as a side effect.
            if(parent == null)
            {
                EnsureBlockMessageExists();
            }
            return m_FeedbackContext.Log(serviceId, messageId, displayStrategy, parameters, attributes, parent ?? m_BlockMessage);
        }

        /// <summary>
        /// Help, checkbox and button arguments are filled with neutral defaults (0, null, false),
        /// and the message is placed under the block cell.
        /// </summary>
        public IMessageCell? LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString? coreText, MultiLanguageString? detailedText,
            bool detailedTextContainsCoreinfo, ILocationNavigator? messageOrigin)
        {
            EnsureBlockMessageExists();
            return m_FeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin, 0, null, false,
                null, null, 0, 0, null, null, m_BlockMessage);
        }
        public IMessageCell? LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString? coreText, MultiLanguageString? detailedText,
            bool detailedTextContainsCoreinfo, ILocationNavigator? messageOrigin, int helpId, string? helpFile, bool doNotShowAgainCheckBox, MultiLanguageString? checkboxLabel,
            string? buttonCombination, int buttonDefault, int selectionIfInvisible, MultiLanguageString[]? buttons)
        {
            EnsureBlockMessageExists();
            return m_FeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile,
                doNotShowAgainCheckBox, checkboxLabel, buttonCombination, buttonDefault, selectionIfInvisible, buttons, null, m_BlockMessage);
        }
        /// <summary>
        /// This is an explicit interface implementation, reachable only through an IFeedbackContext
        /// reference; like the parent-taking Log overload, it respects a caller-supplied parent.
        /// </summary>
        IMessageCell? IFeedbackContext.LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString? coreText, MultiLanguageString? detailedText,
            bool detailedTextContainsCoreinfo, ILocationNavigator? messageOrigin, int helpId, string? helpFile, bool doNotShowAgainCheckBox, MultiLanguageString? checkboxLabel,
            string? buttonCombination, int buttonDefault, int selectionIfInvisible, MultiLanguageString[]? buttons, string[]? attributes, IMessageCell? parent)
        {
            if(parent == null)
            {
                EnsureBlockMessageExists();
            }
            return m_FeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile,
                doNotShowAgainCheckBox, checkboxLabel, buttonCombination, buttonDefault, selectionIfInvisible, buttons, attributes, parent ?? m_BlockMessage);
        }


        /// <summary>
        /// The remaining members forward unchanged, so flags, message lists, title and mass-log
        /// state belong to the wrapped context and are shared with all its other users.
        /// </summary>
        public void FlushDelayed(DisplayStrategy displayStrategy) => m_FeedbackContext.FlushDelayed(displayStrategy);
        public void FlushDelayed(IMessageCell message, DisplayStrategy displayStrategy) => m_FeedbackContext.FlushDelayed(message, displayStrategy);

        public bool GetShallDisplayMessageBox(MessageClass messageClass) => m_FeedbackContext.GetShallDisplayMessageBox(messageClass);
        public void SetShallDisplayMessageBox(MessageClass messageClass, bool newValue) => m_FeedbackContext.SetShallDisplayMessageBox(messageClass, newValue);
        public void SetShallDisplayMessageBox(bool newValue) => m_FeedbackContext.SetShallDisplayMessageBox(newValue);

        public bool GetShallAddToMessageList(MessageClass messageClass) => m_FeedbackContext.GetShallAddToMessageList(messageClass);
        public void SetShallAddToMessageList(MessageClass messageClass, bool newValue) => m_FeedbackContext.SetShallAddToMessageList(messageClass, newValue);
        public void SetShallAddToMessageList(bool newValue) => m_FeedbackContext.SetShallAddToMessageList(newValue);

        public void RegisterMessageListView(IMessageListView messageListView) => m_FeedbackContext.RegisterMessageListView(messageListView);
        public void UnregisterMessageListView(IMessageListView messageListView) => m_FeedbackContext.UnregisterMessageListView(messageListView);
        public void MakeMessageListViewsVisible() => m_FeedbackContext.MakeMessageListViewsVisible();

        public void StartMassLog() => m_FeedbackContext.StartMassLog();
        public void FlushMassLog() => m_FeedbackContext.FlushMassLog();
        public void EndMassLog() => m_FeedbackContext.EndMassLog();

        public IBulkLoggingGate CreateBulkLoggingGate() => m_FeedbackContext.CreateBulkLoggingGate();

        /// <summary>
        /// The subcontext comes from the wrapped context, so messages logged through it do not pass
        /// through the block-cell anchoring of this class.
        /// </summary>
        public IFeedbackContext CreateSubcontext() => m_FeedbackContext.CreateSubcontext();

        public void LanguageHasBeenSwitched() => m_FeedbackContext.LanguageHasBeenSwitched();
        public void SetTitle(string id, Type resourceClass, params object[] parameters) => m_FeedbackContext.SetTitle(id, resourceClass, parameters);

        /// <summary>
        /// Dispose does nothing, so the wrapped context stays with whoever passed it in and is not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region IIecplFeedbackContext implementation

        /// <summary>
        /// The getter returns this object, so code that logs through the attached context still
        /// gets the block anchoring; setting it throws InvalidOperationException.
        /// </summary>
        public IFeedbackContext? AttachedFeedbackContext
        {
            get => this;
            set => throw new InvalidOperationException("Setting an attached feedback context in ParallelMake is not supported");
        }

        /// <summary>
        /// Reading this property creates the block cell if it is missing. Setting it replaces the
        /// cell, and setting null makes the next logging call resolve it again through the
        /// delegate.
        /// </summary>
        public IMessageCell? ParentMessageCell
        {
            get
            {
                EnsureBlockMessageExists();
                return m_BlockMessage;
            }
            set => m_BlockMessage = value;
        }
        #endregion

        /// <summary>
        /// All lazy creation of the block cell goes through this method; once the cell is set, the
        /// delegate is not called again unless the cell is cleared.
        /// </summary>
        private void EnsureBlockMessageExists()
        {
            if (!BlockMessageExists)
            {
                m_BlockMessage = m_FuncGetOrCreateMessageCellForBlock(m_BlockName);
            }
        }
        private bool BlockMessageExists => m_BlockMessage != null;

        private readonly IFeedbackContext m_FeedbackContext;
        /// <summary>
        /// This field is null until first needed, and is reassigned by LogResult and the
        /// ParentMessageCell setter.
        /// </summary>
        private IMessageCell? m_BlockMessage;

        private readonly string m_BlockName;
        private readonly Func<string, IMessageCell> m_FuncGetOrCreateMessageCellForBlock;

        private readonly Func<string, string, object[], IMessageCell> m_FuncLogBlockResultDirectly;
    }
#pragma warning restore SIMATIC0144
}
