using Siemens.Automation.ObjectFrame; 

namespace Siemens.Welrator.Safety.Interface.Common.SafetyClient
{
    /// <summary>
    /// Activation for the NCU that belongs to a CPU.
    /// </summary>
    public interface ISinumerikFCapabilityActivation
    {
        /// <summary>
        /// Expects a CPU (the base core object of the control unit) and enables F capability in the corresponding NCU.
        /// </summary>
        /// <returns>true, if the F capability has been successfully activated</returns>
        bool EnableFCapabilityOnNcu(ICoreObject cpu);
        
        /// <summary>
        /// Check whether a CPU is actually an NCU. 
        /// </summary>
        bool IsCpuASinumerikNcu(ICoreObject cpu);
    }
}
