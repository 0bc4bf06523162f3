/*
 * Finds one of a part's connections by pin name, optionally also by number, and gives it back
 * through the out parameter, following the Try pattern.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  public interface VELVOTROMigrationPartAccessHelper
  {
    bool TryGetConnection(string pinName, int number, out VELVOTROMigrationPartConnection connection);
    bool TryGetConnection(string pinName, out VELVOTROMigrationPartConnection connection);
  }
}
