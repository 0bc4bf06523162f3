using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.OpcUa.Base.Feedback
{
   /// <summary>
   /// Specifies the feedback via the P1P1 interface to the user interface.
   /// </summary>
   public static class OpcFeedback
   {

      /// <summary>
      /// The service id provided by this safety service
      /// </summary>
      public const string ServiceId = "OpcFeedback";

      /// <summary>
      /// The type of the feedback
      /// </summary>
      public static readonly Type Type = typeof(OpcFeedback);

      /// <summary>
      /// Retrieves the MultiLanguageString by using the internal mapping between the enum "OpcFeedbackMessage" to the 
      /// internal message string.
      /// </summary>
      /// <param name="feedbackMessage">Enum value representing the message.</param>
      /// <param name="parameters">parameters to replace inkl. filling percent sign</param>
      /// <returns>Instance of MultilanguageString</returns>
      public static MultiLanguageString GetMessage(OpcFeedbackMessage feedbackMessage, params object[] parameters)
      {
         // Converts the enum to its message id and delegates, so both overloads always build the
         // text the same way.
         return GetMessage(GetMessageId(feedbackMessage), parameters);
      } 
      
      /// <summary>
      /// Retrieves the Multilanguage string for the message
      /// </summary>
      /// <param name="messageId">id of the message</param>
      /// <param name="parameters">parameters to replace inkl. filling percent sign</param>
      /// <returns>the string</returns>
      public static MultiLanguageString GetMessage(string messageId, params object[] parameters)
      {
         // The resource lookup is keyed by this type, so message ids have to match entries held
         // for OpcFeedback.
         return new MultiLanguageString(messageId, Type, parameters);
      }

      /// <summary>
      /// Retrieves the message id
      /// </summary>
      /// <param name="feedbackMessage">the feedback message</param>
      /// <returns>The internal id of the message</returns>
      public static string GetMessageId(OpcFeedbackMessage feedbackMessage)
      {
         // The message id is the enum member name itself, so renaming an OpcFeedbackMessage member
         // changes the id used to look up its text.
         return feedbackMessage.ToString();
      }

      /// <summary>
      /// Gets the message map static class
      /// </summary>
      public static FeedbackMessageMap<OpcFeedbackMessage> MessageMap { get; } =
         new FeedbackMessageMap<OpcFeedbackMessage>();
   }
}
