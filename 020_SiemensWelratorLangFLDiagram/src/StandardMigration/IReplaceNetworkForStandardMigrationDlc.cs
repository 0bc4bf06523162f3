/*
 * Factory method that hands out an IReplaceNetworkForStandardMigration.
 */
namespace Siemens.Welrator.Lang.FLDiagram.StandardMigration
{
  internal interface IReplaceNetworkForStandardMigrationDlc
  {
    IReplaceNetworkForStandardMigration GetNewReplaceNetworkForStandardMigration();
  }
}
