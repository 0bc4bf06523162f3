// Stands in for the framework's feedback context (its message list): the messages the parts log are kept, in order,
// with their parameters, for the jobs to print. It shows no message box and no view.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Start.Entries
{
    /// <summary>
    /// Every Log and LogDirect overload builds a Message and appends it to one list. Log keeps the
    /// given arguments as parameters, or none when there are none. LogDirect keeps the service and
    /// feedback numbers as the id's strings and the core text as the one parameter.
    /// CreateSubcontext returns this same log, so messages logged through a subcontext land in this
    /// list too. A Message's FlushDelayed appends it only when handed a FeedbackLog. Display,
    /// mass-log and view methods do nothing.
    /// </summary>
    public sealed class FeedbackLog : IFeedbackContext
    {
        readonly List<Message> m_Messages = new List<Message>();

        /// <summary>The messages logged so far.</summary>
        public IList<Message> Messages => m_Messages;

        public IMessageList ActiveMessageList { get; set; }

        /// <summary>Nothing: the log is the program's default context and outlives the blocks that use it.</summary>
        public void Dispose()
        {
        }

        public IMessageCell LastMessage => m_Messages.Count == 0 ? null : m_Messages[m_Messages.Count - 1];

        public string Name { get; set; }

        public bool SilentMode { get; set; }

        public string Title { get; private set; }

        public MultiLanguageString TitleMultiLanguageString { get; set; }

        public IMessageCell Log(string feedbackServiceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters parameters)
        {
            return Log(feedbackServiceId, messageId, displayStrategy, parameters, null, null);
        }

        public IMessageCell Log(string feedbackServiceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters parameters,
            string[] attributes, IMessageCell parentCell)
        {
            var message = new Message(new FeedbackId(feedbackServiceId, messageId), parameters?.Arguments ?? new object[0]);
            m_Messages.Add(message);
            return message;
        }

        public IMessageCell LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText,
            MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin)
        {
            var message = new Message(new FeedbackId(serviceNumber.ToString(), feedbackNumber.ToString()), new object[] { coreText?.ToString() })
            {
                FeedbackMessageClass = type,
                DetailText = detailedText,
                LocationNavigator = messageOrigin
            };
            m_Messages.Add(message);
            return message;
        }

        public IMessageCell LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText,
            MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin, int helpId,
            string helpFile, bool doNotShowAgainCheckBox, MultiLanguageString checkboxLabel, string buttonCombination,
            int buttonDefault, int selectionIfInvisible, MultiLanguageString[] buttons)
        {
            var message = (Message)LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin);
            message.HelpId = helpId;
            message.HelpFile = helpFile;
            return message;
        }

        public IMessageCell LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText,
            MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin, int helpId,
            string helpFile, bool doNotShowAgainCheckBox, MultiLanguageString checkboxLabel, string buttonCombination,
            int buttonDefault, int selectionIfInvisible, MultiLanguageString[] buttons, string[] attributes, IMessageCell parentCell)
        {
            return LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin, helpId,
                helpFile, doNotShowAgainCheckBox, checkboxLabel, buttonCombination, buttonDefault, selectionIfInvisible, buttons);
        }

        public IMessageList CreateMessageList() => new MessageList();

        public IMessageList InitActiveMessageList() => ActiveMessageList;

        public IFeedbackContext CreateSubcontext() => this;

        public void FlushDelayed(IMessageCell messageCell, DisplayStrategy displayStrategy)
        {
        }

        public void FlushDelayed(DisplayStrategy displayStrategy)
        {
        }

        public bool GetShallAddToMessageList(MessageClass messageClass) => true;

        public bool GetShallDisplayMessageBox(MessageClass messageClass) => false;

        public void LanguageHasBeenSwitched()
        {
        }

        public void SetShallAddToMessageList(bool newValue)
        {
        }

        public void SetShallAddToMessageList(MessageClass messageClass, bool newValue)
        {
        }

        public void SetShallDisplayMessageBox(bool newValue)
        {
        }

        public void SetShallDisplayMessageBox(MessageClass messageClass, bool newValue)
        {
        }

        public void SetTitle(string id, Type resourceClass, params object[] parameters)
        {
            Title = id;
        }

        public void EndMassLog()
        {
        }

        public void FlushMassLog()
        {
        }

        public void StartMassLog()
        {
        }

        public void MakeMessageListViewsVisible()
        {
        }

        public void RegisterMessageListView(IMessageListView messageListView)
        {
        }

        public void UnregisterMessageListView(IMessageListView messageListView)
        {
        }

        public IBulkLoggingGate CreateBulkLoggingGate() => new Gate();

        /// <summary>A message logged: its id and parameters.</summary>
        public sealed class Message : IMessageCell
        {
            internal Message(FeedbackId id, object[] parameters)
            {
                Id = id;
                Parameters = parameters;
            }

            /// <summary>The most severe class of the message and those below it (the lowest set one: errors sort below warnings).</summary>
            public MessageClass CollectFeedbackMessageClass => ChildrenMessage.Cast<IMessageCell>().Select(child => child.CollectFeedbackMessageClass).Concat(new[] { FeedbackMessageClass }).Where(messageClass => messageClass != MessageClass.Undefined).DefaultIfEmpty(MessageClass.Undefined).Min();

            /// <summary>The start shows no message box, so no "don't show again" was ticked.</summary>
            public bool DisplayAgainCheckValue => false;

            public int HelpId { get; internal set; }

            public string HelpFile { get; internal set; }

            public FeedbackId Id { get; }

            public object[] Parameters { get; }

            public Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult ConfirmationResult => default(Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult);

            public int MessageNumber => int.TryParse(Id.MessageId, out int number) ? number : 0;

            public MessageClass FeedbackMessageClass { get; set; }

            public MultiLanguageString Text => new MultiLanguageString(ToString());

            /// <summary>The detailed text the message was logged with (null for none).</summary>
            public MultiLanguageString DetailText { get; internal set; }

            /// <summary>The title the message was created with (null for none).</summary>
            public MultiLanguageString Title { get; internal set; }

            public ILocationNavigator LocationNavigator { get; set; }

            public IMessageList ChildrenMessage { get; } = new MessageList();

            public int ErrorCount => (FeedbackMessageClass == MessageClass.Error ? 1 : 0) + ChildrenMessage.Cast<IMessageCell>().Sum(child => child.ErrorCount);

            public bool AlreadyDisplayed { get; set; }

            public bool AlreadyDisplayedInMessageBox { get; set; }

            /// <summary>Logs the message to the context (a log of the start keeps it).</summary>
            public void FlushDelayed(IFeedbackContext feedbackContext, DisplayStrategy displayStrategy)
            {
                (feedbackContext as FeedbackLog)?.m_Messages.Add(this);
            }

            public void FlushDelayed(IFeedbackContext feedbackContext)
            {
                FlushDelayed(feedbackContext, DisplayStrategy.Delayed);
            }

            public IMessageCell ParentMessage => null;

            public int ServiceNumber => int.TryParse(Id.ServiceId, out int number) ? number : 0;

            public int WarningCount => (FeedbackMessageClass == MessageClass.Warning ? 1 : 0) + ChildrenMessage.Cast<IMessageCell>().Sum(child => child.WarningCount);

            public string MessageListViewText => ToString();

            public object[] DynamicParameters => Parameters;

            public override string ToString() => Id.MessageId + (Parameters.Length == 0 ? string.Empty : " (" + string.Join(", ", Parameters) + ")");
        }

        sealed class Gate : IBulkLoggingGate
        {
            public void RefreshMessageListView()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
