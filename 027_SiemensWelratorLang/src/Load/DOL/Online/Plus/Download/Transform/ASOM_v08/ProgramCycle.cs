/*
 * Inherits ASOM_v07.ProgramCycle; the constructor sets Parent to ASOM_v08.SWEventDefinition, which
 * itself chains its Parent to EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class ProgramCycle : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ProgramCycle
  {
    public ProgramCycle()
    {
      Parent = new SWEventDefinition();
    }
  }
}
