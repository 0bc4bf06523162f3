/*
 * Collects feedback settings through chained setters and turns them into one of two Feedback
 * kinds. One kind flushes an existing message cell; the other logs a message chosen by service id
 * and message id, with arguments and a location navigator. Build chooses the kind from which of
 * message, service id and message id are set, and it throws for any other mix. Build does not
 * reset the fields, so repeated calls produce feedback from the same settings.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities {
  using System;
  using System.Linq;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;

  public class FeedbackBuilder : IFeedbackBuilder {
    public FeedbackBuilder() {
    }

    /// <summary>
    /// The constructor rejects null ids, while the title, navigator and arguments may be null.
    /// </summary>
    private sealed class ServiceIdAndMessageIdFeedback : Feedback {
      public ServiceIdAndMessageIdFeedback(
        MultiLanguageString title,
        string serviceId,
        string messageId,
        DisplayStrategy displayStrategy,
        ILocationNavigator locationNavigator,
        object[] arguments) {
        if (serviceId == null) {
          throw new ArgumentNullException("serviceId");
        }

        if (messageId == null) {
          throw new ArgumentNullException("messageId");
        }

        m_Title = title;
        m_ServiceId = serviceId;
        m_MessageId = messageId;
        m_DisplayStrategy = displayStrategy;
        m_LocationNavigator = locationNavigator;
        m_Arguments = arguments;
      }

      /// <summary>
      /// A null context returns null here instead of throwing, unlike MessageFeedback. Message
      /// boxes are forced on for decisions, fatal errors, errors and warnings, and the title is
      /// set. Both are restored when the using blocks end, after the log call has returned.
      /// </summary>
      public override IMessageCell Log(IFeedbackContext feedbackContext) {
        if (feedbackContext == null) {
          return null;
        }

        using (ShowDecisionsAsMessageBoxes(feedbackContext)) {
          using (SetTitle(feedbackContext, m_Title)) {
            var messageCellParameters = new MessageCellParameters(m_LocationNavigator, m_Arguments);
            return feedbackContext.Log(m_ServiceId, m_MessageId, m_DisplayStrategy, messageCellParameters);
          }
        }
      }

      private static OnDisposeDo ShowDecisionsAsMessageBoxes(IFeedbackContext feedbackContext) =>
        OnDispose.Dispose(ShowMessageClassAsMessageBox(feedbackContext, MessageClass.Decision))
          .AndThenDispose(ShowMessageClassAsMessageBox(feedbackContext, MessageClass.FatalError))
          .AndThenDispose(ShowMessageClassAsMessageBox(feedbackContext, MessageClass.Error))
          .AndThenDispose(ShowMessageClassAsMessageBox(feedbackContext, MessageClass.Warning));

      /// <summary>
      /// Saves the per-class message-box flag, turns it on, and returns an object that writes the
      /// saved value back on disposal, so a flag that was already on stays on.
      /// </summary>
      private static OnDisposeDo ShowMessageClassAsMessageBox(IFeedbackContext feedbackContext,
        MessageClass messageClass) {
        bool previousSetting = feedbackContext.GetShallDisplayMessageBox(messageClass);
        feedbackContext.SetShallDisplayMessageBox(messageClass, true);
        return OnDispose.Invoke(() => feedbackContext.SetShallDisplayMessageBox(messageClass, previousSetting));
      }

      private readonly MultiLanguageString m_Title;
      private readonly string m_ServiceId;
      private readonly string m_MessageId;
      private readonly DisplayStrategy m_DisplayStrategy;
      private readonly ILocationNavigator m_LocationNavigator;
      private readonly object[] m_Arguments;
    }

    private sealed class MessageFeedback : Feedback {
      public MessageFeedback(MultiLanguageString title, IMessageCell message, DisplayStrategy displayStrategy) {
        if (message == null) {
          throw new ArgumentNullException("message");
        }

        m_Title = title;
        m_Message = message;
        m_DisplayStrategy = displayStrategy;
        if (m_DisplayStrategy == DisplayStrategy.StatusBar) {
          //MessageBox should not be supported with status bar
          m_Message.AlreadyDisplayedInMessageBox = false;
        }
      }

      /// <summary>
      /// Returns the same message instance the builder was given, after flushing it under the
      /// builder's title.
      /// </summary>
      public override IMessageCell Log(IFeedbackContext feedbackContext) {
        if (feedbackContext == null) {
          throw new ArgumentNullException("feedbackContext");
        }

        using (SetTitle(feedbackContext, m_Title)) {
          feedbackContext.FlushDelayed(m_Message, m_DisplayStrategy);
          return m_Message;
        }
      }

      private readonly MultiLanguageString m_Title;
      private readonly IMessageCell m_Message;
      private readonly DisplayStrategy m_DisplayStrategy;
    }

    public IFeedbackBuilder SetTitle(MultiLanguageString title) {
      m_Title = title;
      return this;
    }

    public IFeedbackBuilder SetServiceId(string serviceId) {
      m_ServiceId = serviceId;
      return this;
    }

    public IFeedbackBuilder SetMessageId(string messageId) {
      m_MessageId = messageId;
      return this;
    }

    public FeedbackBuilder SetMessage(IMessageCell message) {
      m_Message = message;
      return this;
    }

    public IFeedbackBuilder SetDisplayStrategy(DisplayStrategy displayStrategy) {
      m_DisplayStrategy = displayStrategy;
      return this;
    }

    public IFeedbackBuilder SetLocationNavigator(ILocationNavigator locationNavigator) {
      m_LocationNavigator = locationNavigator;
      return this;
    }

    public FeedbackBuilder SetArguments(params object[] arguments) {
      m_Arguments = arguments;
      return this;
    }

    public FeedbackBuilder SetLinkLabel(MessageCellUILinkLabel linkLabel) {
      m_LinkLabel = linkLabel;
      return this;
    }

    /// <summary>
    /// Example: SetMessage alone builds a MessageFeedback, and SetServiceId plus SetMessageId
    /// without SetMessage build the id-based kind. A message together with either id, or only one
    /// id, reaches the exception.
    /// </summary>
    public IFeedback Build() {
      if (m_Message != null && m_ServiceId == null && m_MessageId == null) {
        return new MessageFeedback(m_Title, m_Message, m_DisplayStrategy);
      }

      if (m_MessageId != null && m_ServiceId != null && m_Message == null) {
        // The link label reaches only the id-based kind, as a trailing argument.
        var argumentsWithLinkLabel = TryToAddLinkLabelToArguments();
        return new ServiceIdAndMessageIdFeedback(m_Title, m_ServiceId, m_MessageId, m_DisplayStrategy,
          m_LocationNavigator, argumentsWithLinkLabel);
      }

      throw new InvalidOperationException("Either a message or a service id and a message id have to be provided.");
    }

    /// <summary>
    /// Without a link label m_Arguments is returned as is. Otherwise the label goes last in a new
    /// array, leaving the array passed to SetArguments unchanged.
    /// </summary>
    private object[] TryToAddLinkLabelToArguments() {
      if (m_LinkLabel == null) {
        return m_Arguments;
      }

      if (m_Arguments == null) {
        return new object[] {m_LinkLabel};
      }

      return m_Arguments.Append(m_LinkLabel).ToArray();
    }

    private MultiLanguageString m_Title;
    private string m_ServiceId;
    private string m_MessageId;
    private IMessageCell m_Message;
    private DisplayStrategy m_DisplayStrategy;
    private ILocationNavigator m_LocationNavigator;
    private object[] m_Arguments;
    private MessageCellUILinkLabel m_LinkLabel;
  }
}
