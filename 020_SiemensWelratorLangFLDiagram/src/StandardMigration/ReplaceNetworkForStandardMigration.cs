/*
 * Runs two standard-migration steps on a compile unit. Each passes the compile unit, plus the
 * ident manager when purging, to a single-use worker and calls its one operation: Purge for
 * PurgeContentFromCompileUnit and AddForStandardMigration for AddNotCompileableFLDNetwork. No
 * state is kept between calls.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLD.DOL.Parser;
using Siemens.Welrator.Lang.FLD.DOL.Parser.ParserPostActions;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.AddNotCompileableNetwork;
using Siemens.Welrator.Lang.FLDiagram.DOL.PurgeContentFromCompileUnit;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.StandardMigration
{
  internal class ReplaceNetworkForStandardMigration : IReplaceNetworkForStandardMigration
  {
    public ReplaceNetworkForStandardMigration()
    {
    }

    public void PurgeContentFromCompileUnit(ICompileUnit compileUnit, IIdentManager identManager)
    {
      PurgeFLDContentFromCompileUnit purger = new PurgeFLDContentFromCompileUnit(compileUnit, identManager);
      purger.Purge();
    }

    public void AddNotCompileableFLDNetwork(ICompileUnit compileUnit)
    {
      AddNotCompileableFLDNetwork noteableNetwork = new AddNotCompileableFLDNetwork(compileUnit);
      noteableNetwork.AddForStandardMigration();
    }
  }
}
