/*
 * Extends ASOM_v09.TimeOfDayEvent, replacing Parent with this namespace's SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class TimeOfDayEvent : ASOM_v09.TimeOfDayEvent
   {
      public TimeOfDayEvent()
      {
         Parent = new SWEventDefinition();
      }
   }
}
