/*
 * Overrides the ASOM_v09 base so that Parent is a ControllerArea named "MArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class MArea : ASOM_v09.MArea
   {
      public MArea()
      {
         Parent = new ControllerArea("MArea");
      }
   }
}
