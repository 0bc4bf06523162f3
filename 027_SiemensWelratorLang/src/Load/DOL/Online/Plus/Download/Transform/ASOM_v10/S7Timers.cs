/*
 * Extends ASOM_v09.S7Timers, giving it a ControllerArea named "S7Timers" as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class S7Timers : ASOM_v09.S7Timers
   {
      public S7Timers()
      {
         Parent = new ControllerArea("S7Timers");
      }
   }
}
