namespace Siemens.Welrator.Safety.Interface
{
  using System;
  using Siemens.Automation.Basics;

  /// <summary>
  /// Exception that gets thrown when fast commissioning is active.
  /// </summary>
  public class FailsafeOpnsFastCommissioningActiveException : FailsafeUserException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FailsafeOpnsFastCommissioningActiveException"/> class.
    /// </summary>
    public FailsafeOpnsFastCommissioningActiveException()
      : base("FeedbackSafetyTia", FeedbackMessage.ErrFastCommissioningIsActive)
    {
    }
  }
}
