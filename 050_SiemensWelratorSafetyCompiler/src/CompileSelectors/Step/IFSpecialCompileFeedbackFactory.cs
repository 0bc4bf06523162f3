namespace Siemens.Welrator.Safety.Compiler.CompileSelectors.Step
{
    using Automation.DomainServices;
    using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;

    /// <summary>
    /// Creates the progress feedback shown to the user during a special compile step.
    /// </summary>
    internal interface IFSpecialCompileFeedbackFactory
    {
        /// <summary>
        /// Create user Feedback
        /// </summary>
        /// <param name="messagePathFactory">MessagePathFactory</param>
        /// <param name="domainServiceProcessState">DomainServiceProcessState</param>
        /// <returns>Instance of <see cref="IProgressFeedback" />.</returns>
        IProgressFeedback CreateUserFeedback(IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState);
    }
}
