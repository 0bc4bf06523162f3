using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    /// <summary>
    /// Defines the interface of one FOpc check
    /// </summary>
    internal interface IFOpcCheck
    {
        /// <summary>
        /// Runs one check and returns its feedback.
        /// </summary>
        OpcUaFeedbackResult Run();

        string ServiceId { get; }

        /// <summary>
        /// This is the state reported when Run finds a problem.
        /// </summary>
        OpcUaCheckState FailedCheckState { get; }

        string Name { get; }

        /// <summary>
        /// Marks a check whose result may change without any edit to the project.
        /// </summary>
        bool IsTransient { get; }
    }
}
