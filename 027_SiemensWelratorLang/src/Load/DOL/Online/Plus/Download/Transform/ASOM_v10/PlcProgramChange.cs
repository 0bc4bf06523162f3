/*
 * Extends ASOM_v09.PlcProgramChange; its constructor sets Parent to a new ASObjectSimple.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class PlcProgramChange : ASOM_v09.PlcProgramChange
   {
      public PlcProgramChange()
      {
         Parent = new ASObjectSimple();
      }
   }
}
