using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Functions that are within F*Cpu but for whose help additional helper initializations/connections as the CoreObject are expected. 
  /// </summary>
  /// <remarks>
  /// As FBlocks have a similar issue, too, the same concept like with IFBlockModel may be usable.
  /// </remarks>
  public interface IFCpuModel
  {
    /// <summary>
    /// Check HasFailsafeInfoCore before reading FailsafeInfoCore.
    /// </summary>
    ICoreObject FailsafeInfoCore { get; }
    ICoreObject FailsafeInfoParent { get; }
    /// <summary>
    /// A delegate that supplies the parent core object again whenever it has to be refreshed.
    /// </summary>
    Func<ICoreObject> FailsafeInfoParentUpdate { get; set; }
    bool HasFailsafeInfoCore { get; }
    /// <summary>
    /// The migration info object of a migrated program, below the failsafe info; null where there is none.
    /// </summary>
    ICoreObject FailsafeMigrationCore { get; }
    bool HasFailsafeMigrationCore { get; }
    /// <summary>
    /// Records the status of the migration on the migration info object, where there is one.
    /// </summary>
    void SetFailsafeMigrationStatus(uint migrationStatus);
  }
}
