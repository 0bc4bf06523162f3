/*
 * Collects TextLad messages in memory while processing runs, then forwards them to a feedback
 * context, each with a location navigator that points at the block, the network and the element
 * UID. The error, warning and info flags are worked out on demand by classifying every stored
 * message id through the shared TextLadErrorConvertor. The object gets everything it needs from
 * its surroundings through IServices, which TextLadErrorObjectServices fills from a compile unit.
 * It also wraps the supplied FLD error feedback in FLDErrorFeedbackDecorator, which logs back into
 * this object, so each FLD error is also recorded here as a TL_INTERNAL_ERROR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger
{
    internal class TextLadErrorObject : ITextLadErrorObject, ITextLadErrorLogger
    {
        #region consts
        /// <summary>
        /// Covers everything the logger needs from its host: the block and network id used for
        /// navigation, a factory for location navigators, and the FLD feedback to wrap.
        /// </summary>
        public interface IServices
        {
            IBlock CodeBlock { get; }
            int NetId { get; }

            IStandardLocationNavigatorFactory CreateStandardLocationNavigatorFactory();
            IErrorFeedback FLDErrorFeedback { get; }
        }
        #endregion consts

        #region members
        private readonly IServices m_Services;
        private readonly IList<TextLadMessageInfo> m_TextLadMessageInfos = new List<TextLadMessageInfo>();
        /// <summary>
        /// Getting the shared convertor here loads the feedback files during the first
        /// construction, if they have not been loaded yet.
        /// </summary>
        private readonly TextLadErrorConvertor m_TextLadErrorConvertor = TextLadErrorConvertor.GetInstance();
        private IStandardLocationNavigatorFactory m_StandardLocationNavigator;
        /// <summary>
        /// Each flag scans all stored messages and looks up their class, so the cost grows with the
        /// number of messages; an empty log gives false for all three.
        /// </summary>
        public bool HasError
        {
            get { return TextLadMessageInfosContainsMessageClass(MessageClass.Error); }
        }

        public bool HasWarning
        {
            get { return TextLadMessageInfosContainsMessageClass(MessageClass.Warning); }
        }

        public bool HasInfo
        {
            get { return TextLadMessageInfosContainsMessageClass(MessageClass.Info); }
        }

        private const string c_ServiceId = "FeedbackTextLad";
        /// <summary>
        /// Only errors count, so warnings and infos still leave Success true.
        /// </summary>
        public bool Success { get { return !HasError; } }
        /// <summary>
        /// The factory is created on first use, so a logger that never writes messages to a context
        /// never asks its host for one.
        /// </summary>
        private IStandardLocationNavigatorFactory StandardLocationNavigator
        {
            get
            {
                return m_StandardLocationNavigator ??
                       (m_StandardLocationNavigator = m_Services.CreateStandardLocationNavigatorFactory());
            }
        }
        public IErrorFeedback FLDErrorFeedback { get; }
        #endregion members

        #region properties

        #endregion properties

        #region events

        #endregion events

        #region constructor

        /// <summary>
        /// Constructor for the TextLadErrorObject.
        /// </summary>
        /// <param name="services">Service interface required for referencing the context and the MessageService.</param>
        public TextLadErrorObject(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
            // Passing this object ties the decorator to it: every error reported through
            // FLDErrorFeedback is also stored here as TL_INTERNAL_ERROR, using the label, part,
            // reference or wire UID when one is set.
            FLDErrorFeedback = new FLDErrorFeedbackDecorator(this, services.FLDErrorFeedback);
        }

        #endregion constructor

        #region methods

        /// <summary>
        /// Creates and adds a message to the message storage.
        /// </summary>
        /// <param name="message">Message to add.</param>
        /// <param name="err_args">Error arguments for the message.</param>
        public void LogMessage(TextLadMessageId message, params object[] err_args)
        {
            // UID 0 marks a message that is not tied to an element; it still gets a navigator,
            // which is created with UID 0.
            LogMessage(0, message, err_args);
        }

        /// <summary>
        /// Logs a message internally. 
        /// </summary>
        public void LogMessage(int uid, TextLadMessageId message, params object[] err_args)
        {
            // Messages are kept in call order, duplicates included, and the parameter array is
            // kept as the same reference.
            m_TextLadMessageInfos.Add(new TextLadMessageInfo(uid, message, err_args));
        }

        /// <summary>
        /// Logs all messages to a given feedback context.
        /// </summary>
        public void LogMessagesTo(IFeedbackContext feedbackContext)
        {
            #region Check arguments

            if (feedbackContext == null) { throw new ArgumentNullException(nameof(feedbackContext)); }

            #endregion Check arguments

            DisplayStrategy displayStrategy = DisplayStrategy.DisplayOnceInEnvironment;
            foreach (var message in m_TextLadMessageInfos)
            {
                // This edits the stored parameter array in place, so the nulls also become empty
                // strings in the message info and in any array the caller passed in directly.
                ReplaceNullWithEmptyString(message.MessageParameters);
                var parameters = new MessageCellParameters(null, message.MessageParameters);
                // The name of the enum member is used as the message key under the FeedbackTextLad
                // service id, so renaming a TextLadMessageId member changes the key that is
                // logged.
                IMessageCell currentMessage = feedbackContext.Log(c_ServiceId, message.TextLadMessageId.ToString(), displayStrategy, parameters);
                AddLocationNavigatorForMessage(currentMessage, message.Uid);
            }
        }

        /// <summary>
        /// Check, if the internal list of error messages contains at least one entry of the given message class.
        /// </summary>
        private bool TextLadMessageInfosContainsMessageClass(MessageClass messageClass)
        {
            return m_TextLadMessageInfos.Any(mi => m_TextLadErrorConvertor.GetMessageClass(mi.TextLadMessageId) == messageClass);
        }

        private void ReplaceNullWithEmptyString(object[] errorArguments)
        {
            if (errorArguments != null)
            {
                for (int i = 0; i < errorArguments.Length; i++)
                {
                    // Only null entries are replaced, and a null array is left as it is.
                    if (errorArguments[i] == null)
                    {
                        errorArguments[i] = String.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// sortId defaults to -1, and the only call here does not pass another value.
        /// </summary>
        private void AddLocationNavigatorForMessage(IMessageCell currentMessage, int uid, int sortId = -1)
        {
            if (currentMessage == null) { throw new ArgumentNullException(nameof(currentMessage)); }

            // Each navigator targets the host's block and network id and is narrowed down by the
            // message's UID.
            currentMessage.LocationNavigator = StandardLocationNavigator.Create(m_Services.CodeBlock, m_Services.NetId,
                                                                                uid, sortId);
        }
        #endregion methods
    }

    /// <summary>
    /// Supplies the services from a compile unit: the block is the unit's parent, the network id is
    /// its RefID, and the navigator factory comes from the block's working context.
    /// </summary>
    internal class TextLadErrorObjectServices : TextLadErrorObject.IServices
    {
        #region members

        private readonly ICompileUnit m_CompileUnit;

        #endregion members

        #region constructor

        /// <summary>
        /// Constructor for the TextLadErrorObjectServices.
        /// </summary>
        /// <param name="compileUnit">Compile unit to retrieve all required infos from.</param>
        /// <param name="fldErrorFeedback">Interface to log errors to the FLD error feedback.</param>
        public TextLadErrorObjectServices(ICompileUnit compileUnit, IErrorFeedback fldErrorFeedback)
        {
            m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
            // Unlike the compile unit, the FLD feedback may be null; the decorator then logs only
            // into the TextLad logger and returns no FLD errors.
            FLDErrorFeedback = fldErrorFeedback;
        }

        #endregion constructor

        #region methods

        public IBlock CodeBlock
        {
            get { return m_CompileUnit.Parent; }
        }

        public int NetId
        {
            get { return m_CompileUnit.RefID; }
        }

        public IErrorFeedback FLDErrorFeedback { get; }

        public IStandardLocationNavigatorFactory CreateStandardLocationNavigatorFactory()
        {
            // The extraction interface resolved from the working context must also implement
            // ILocationNavigatorFactoryProvider; otherwise this cast throws.
            return ((ILocationNavigatorFactoryProvider)CodeBlock.GetWorkingContext().DlcResolver.Get<IBlockLogicExtractionInterface>()).CreateStandardLocationNavigatorFactory();
        }

        #endregion methods
    }
}
