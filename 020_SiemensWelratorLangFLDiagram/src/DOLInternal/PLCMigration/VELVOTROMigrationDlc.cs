/*
 * Creates a migration network for the given compile unit.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  internal interface VELVOTROMigrationDlc
  {
    VELVOTROMigrationNet GetNewPlcMigrationNet(PlcLanguages.BlockLogic.ICompileUnit compileUnit);
  }
}
