using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Represents a core feedback message with additional information about the
   /// MemberID that caused the error.
   /// This information is used by the AutoFix functionality to mark points
   /// in the editor to visualize the errors.
   /// </summary>
   [PublicUse]
   public interface ICompileMessage
   {
      /// <summary>
      /// Returns the ICoreObject that caused this feedback message. Currently, there occur always
      /// a VelvoTroBlock as FaultSource, therefore this method can be safely casted.
      /// </summary>
      ICoreObject CoreObject { get; }

      /// <summary>
      /// Provides the associated member id in terms of an access path.
      /// Please be aware that the member id points to the missing element when the error specified by
      /// FeedbackMessageId equals NotFound.
      /// </summary>
      MemberID MemberID { get; }

      /// <summary>
      /// Returns the message ID of the message. This ID can be used
      /// to customize display related information.
      /// </summary>
      string FeedbackMessageId { get; }

      /// <summary>
      /// Returns the message instance of this message.
      /// </summary>
      MultiLanguageString Description { get; }

      /// <summary>
      /// Returns true if this message represents an error.
      /// </summary>
      bool Error { get; }

      /// <summary>
      /// Returns true if this message represents a warning.
      /// </summary>
      bool Warning { get; }

      /// <summary>
      /// Returns the paramters of the Message.
      /// Returns an empty array if no parameters are defined.
      /// </summary>
      string[] Parameters { get; }

      /// <summary>
      /// This method adds this message to the given feedback context.
      /// The message will be added using the display strategy AlwaysDisplayed.
      /// If required, the message is added between the given MessageCell and the descending hierarchy.
      /// </summary>
      /// <param name="feedbackContext">The given fedback context.</param>
      /// <param name="parentCell">If it is required, the parentCell shows the feedback context.</param>
      void AddTo(IFeedbackContext feedbackContext, IMessageCell parentCell = null);

      /// <summary>
      /// This method adds this message to the given feedback context with a given display strategy.
      /// </summary>
      /// <param name="feedbackContext">The given feedback context.</param>
      /// <param name="overrideStrategy">The display strategy that overrides the predefined display strategy.</param>
      /// <param name="parentCell">If it is required, the parentCell shows the feedback context.</param>
      void AddTo(IFeedbackContext feedbackContext, DisplayStrategy overrideStrategy, IMessageCell parentCell = null);

      /// <summary>
      /// This method removes this message from a given feedback context.
      /// </summary>
      /// <param name="feedbackContext">The given feedback context.</param>
      void RemoveFrom(IFeedbackContext feedbackContext);

      /// <summary>
      /// Returns a clone of this compile message. Only the message itself is cloned. The dynamic
      /// parameters are left untouched. The new dynamic paramters should be set from the outside.
      /// </summary>
      /// <returns>Cloned compile message.</returns>
      ICompileMessage Clone();
   }
}
