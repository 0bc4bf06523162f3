/*
 * Inherits ASOM_v07.LookAheadEvent unchanged except that its constructor sets Parent to ASOM_v08's
 * own SWEventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class LookAheadEvent : ASOM_v07.LookAheadEvent
  {
    public LookAheadEvent()
    {
      Parent = new SWEventDefinition();
    }
  }
}
