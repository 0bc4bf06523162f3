using Siemens.Automation.Basics;
using Siemens.Automation.Openness.State;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Wraps the OPNS <code>StateFactory</code> static class behind <see cref="IOpennessStateFactoryWrapper"/>;
    /// callers take the one instance from <see cref="GetInstance"/>.
    /// </summary>
    public class OpennessStateFactoryWrapper : IOpennessStateFactoryWrapper
    {
        private static readonly OpennessStateFactoryWrapper s_Instance = new OpennessStateFactoryWrapper();

        public static IOpennessStateFactoryWrapper GetInstance()
        {
            return s_Instance;
        }

        public IEngineeringState CreateEngineeringStateInstance(IWorkingContext workingContext, bool throwOnError = true)
        {
            return StateFactory.CreateEngineeringStateInstance(workingContext, throwOnError);
        }
    }
}
