using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling
{
    /// <summary>
    /// Handles capability change for a given CPU
    /// </summary>
    public interface IOpcUaSafetyFCapabilityDisabled
    {
        /// <summary>
        /// Called for a single CPU whose fail-safe capability has been turned off.
        /// </summary>
        void HandleFCapabilityDisabled(IFCpu fcpu);
    }
}
