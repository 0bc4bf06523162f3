using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
  /// <summary>
  /// FCpu supplement object containing all DriverCoverSchemata contained in an F CPU.
  /// </summary>
  public interface ICoverFCpu : IFSupplementObject
  {
    /// <summary>
    /// F Cpu
    /// </summary>
    IFCpu FCpu { get; }

    /// <summary>
    /// The driver cover schemata contained in an F CPU.
    /// </summary>
    IEnumerable<IDriverCoverSchema> CoverSchemata { get; }

    /// <summary>
    /// Tries to resolve the cover schema for the given modules and direction.
    /// </summary>    
    /// <param name="conceptModule">The concept module to find the cover schema for.</param>
    /// <param name="direction">The direction to find the cover schema for.</param>
    /// <param name="coverSchema">The found cover schema.</param>
    /// <returns>True, if the cover schema could be resolved, false otherwise.</returns>
    bool TryGetCoverSchema(ICoverModule conceptModule, Direction direction, out IDriverCoverSchema coverSchema);
  }
}
