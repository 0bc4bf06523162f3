/*
 * Extends ASOM_v09.TimeOfDayOB and sets Parent to this namespace's OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class TimeOfDayOB : ASOM_v09.TimeOfDayOB
   {
      public TimeOfDayOB()
      {
         Parent = new OB();
      }
   }
}
