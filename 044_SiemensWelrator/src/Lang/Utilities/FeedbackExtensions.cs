using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Utilities
{
  /// <summary>
  /// This class provides extensions for IMessageCell
  /// </summary>
  public static class FeedbackExtensions
  {
    /// <summary>
    /// Returns true if the underlying message is an error.
    /// </summary>
    public static bool IsError(this IMessageCell messageCell)
    {
      if (messageCell == null)
      {
        throw new ArgumentNullException(nameof(messageCell));
      }

      MessageClass messageClass = messageCell.FeedbackMessageClass;
      // Four message classes count as errors, including Severe and CompilerError; anything else,
      // including Warning, gives false.
      return messageClass == MessageClass.Error
             || messageClass == MessageClass.Severe
             || messageClass == MessageClass.CriticalError
             || messageClass == MessageClass.CompilerError;
    }

    /// <summary>
    /// Returns true if the underlying message is a warning.
    /// </summary>
    public static bool IsWarning(this IMessageCell messageCell)
    {
      if (messageCell == null)
      {
        throw new ArgumentNullException(nameof(messageCell));
      }

      // Only the exact Warning class counts, so IsError and IsWarning are never both true.
      return messageCell.FeedbackMessageClass == MessageClass.Warning;
    }
  }
}
