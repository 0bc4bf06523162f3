using Siemens.Automation.Basics;
using Siemens.Automation.Openness.State;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// An interface for the OPNS <code>StateFactory</code> static class wrapper.
    /// To be implemented by clients who want to wrap the <code>OpenessStateFactory</code> class for testing purpose.
    /// </summary>
    public interface IOpennessStateFactoryWrapper
    {
        /// <summary>
        /// Creates a new instance of the <code>IEngineeringState</code>
        /// </summary>
        IEngineeringState CreateEngineeringStateInstance(IWorkingContext workingContext, bool throwOnError = true);
    }
}
