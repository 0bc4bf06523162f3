using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
  /// <summary>Base class for the logging of a plc migration.</summary>
  [PublicUse]
  public abstract class PlcMigrationLogParent
  {
    /// <summary>Initializes a new instance of the <see cref="PlcMigrationLogParent"/> class.</summary>
    protected PlcMigrationLogParent()
    {
    }
  }
}
