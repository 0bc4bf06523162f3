/*
 * Extends ASOM_v09.LookAheadEvent, replacing Parent with this namespace's SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class LookAheadEvent : ASOM_v09.LookAheadEvent
   {
      public LookAheadEvent()
      {
         Parent = new SWEventDefinition();
      }
   }
}
