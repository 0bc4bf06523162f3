/*
 * Extends ASOM_v09.PlcContentInfo, linking to this namespace's SWObject through Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class PlcContentInfo : ASOM_v09.PlcContentInfo
   {
      public PlcContentInfo()
      {
         Parent = new SWObject();
      }
   }
}
