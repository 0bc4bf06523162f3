using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.SwUnit
{
  /// <summary>
  /// Manages software units that host the safety program.
  /// </summary>
  public interface ISafetySwUnitService
  {
    IEnumerable<ISwUnit> GetSafetyHostingUnits(ICoreObject cpu);
    /// <summary>
    /// Creates a new hosting unit on the given CPU.
    /// </summary>
    ISwUnit CreateSafetyHostingUnit(ICoreObject cpu);

    /// <summary>
    /// Returns true if the current version of S7DCL allows the ManageSafetyInSwUnits option.
    /// </summary>
    /// <param name="cpu">The ICpu whose version to examine.</param>
    /// <returns>True if the version of S7DCL is lower than the one with which the option was first introdued.</returns>
    /// <remarks>
    /// The version criterion is S7DCL 13 SP1 Upd 6 == S7DCL 5.4.9.3
    /// </remarks>
    bool ManageSafetyInSwUnitsOptionIsApplicable(ICoreObject cpu);
  }
}
