using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.DomainServices;

  /// <summary>
  /// Context for feedbacks from connection service and legitimation.
  /// </summary>
  internal interface IConnectionServiceFeedbackContext
  {
    /// <summary>
    /// Creates new message to lock log to show connection failures.
    /// </summary>
    /// <param name="exception">Exception that caused failure.</param>
    /// <returns>Message that may be used to attach local context to message.</returns>
    IMessageCell LogConnectionFailure(OnlineException exception);

    /// <summary>
    /// Create new message lock to log about rejected connection attempt.
    /// </summary>
    /// <returns>Message that may be used to attach local context to message.</returns>
    IMessageCell LogConnectionRejected();

    /// <summary>
    /// Creates new message to lock log to show legitimation failures.
    /// </summary>
    /// <returns>Message that may be used to attach local context to message.</returns>
    IMessageCell LogLegitimationFailure();

    /// <summary>
    /// Creates new message to lock log to show failures while opening a cardreader for connection usages.
    /// </summary>
    /// <param name="exception">The <see cref="CardReaderSlotOpenException"/> exception.</param>
    /// <returns>Message that may be used to attach local context to message.</returns>
    IMessageCell LogCardReaderOpenFailure(CardReaderSlotOpenException exception);
  }
}
