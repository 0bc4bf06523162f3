/*
 * For standard migration, purges a compile unit's content using the ident manager and adds a
 * network marked as not compileable.
 */
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.StandardMigration
{
  internal interface IReplaceNetworkForStandardMigration
  {
    void PurgeContentFromCompileUnit(ICompileUnit compileUnit, IIdentManager identManager);
    void AddNotCompileableFLDNetwork(ICompileUnit compileUnit);
  }
}
