namespace Siemens.Welrator.Safety.Interface
{
  using System;
  using Siemens.Automation.Basics;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.Feedback;

  /// <summary>
  /// Exception that gets thrown when the block number range is full
  /// </summary>
  public class FailsafeBlockNumberException : FailsafeUserException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FailsafeBlockNumberException"/> class.
    /// </summary>
    /// <param name="fCpu">FCPU object</param>
    /// <param name="serviceId">service Id</param>
    /// <param name="messageParameters">Messageparameters</param>
    public FailsafeBlockNumberException(IFCpu fCpu, string serviceId, params MultilingualText[] messageParameters)
        : base(serviceId, FeedbackMessage.ErrSystemNumberRangeIsFull, FeedbackEditorDefinitionFactory.CreateSAEDefinition(fCpu, FailsafeLeaf.Settings), messageParameters)
    {
    }
  }
}
