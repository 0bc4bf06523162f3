/*
 * Extends ASOM_v09.S7Counters and sets Parent to a ControllerArea named "S7Counters".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class S7Counters : ASOM_v09.S7Counters
   {
      public S7Counters()
      {
         Parent = new ControllerArea("S7Counters");
      }
   }
}
