using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    /// <summary>
    /// Validates the state (registered, not registeded) of hw module further module models
    /// </summary>
    internal interface IModuleModelValidation
    {
        /// <summary>
        /// Validates if the given periphery is currently registered to the given cpu
        /// </summary>
        /// <exception cref="System.InvalidOperationExeption">
        /// Thrown when the given periphery is not registered to the cpuModel
        /// </exception>
        void ValidateRegisteredTo(ICoreObject periphery, ICoreObject cpu);

        /// <summary>
        /// Validates if the given periphery is currently registered to the a cpu
        /// </summary>
        /// <exception cref="System.InvalidOperationExeption">
        /// Thrown when the given periphery is registered to a cpu model
        /// </exception>
        void ValidateNotRegistered(ICoreObject periphery);
    }
}
