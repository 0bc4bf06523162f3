using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Instruction known by the library service (gate between the various plattforms).
    /// </summary>
    public interface IFailsafeLibInstruction
    {
        /// <summary>
        /// Gets the name that counts for machine related components (compile, fengine).
        /// </summary>
        string GateName { get; }

        /// <summary>
        /// Gets a list of all implementations of this instruction that comply to the passed safety version.
        /// </summary>
        /// <param name="safetySystemVersion">The safety system version</param>
        /// <returns>a list of all implementations  or an empty list of no implementation is compliant to the safety version</returns>
        List<IFailsafeLibImplementation> GetInstructionImplementations(string safetySystemVersion);

        /// <summary>
        /// Gets the all implementations of this instruction.
        /// </summary>
        /// <returns>The list of implementations.</returns>
        List<IFailsafeLibImplementation> GetInstructionImplementations();
    }
}
