/*
 * Overrides the ASOM_v09 base so that Parent is a ControllerArea named "QArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class QArea : ASOM_v09.QArea
   {
      public QArea()
      {
         Parent = new ControllerArea("QArea");
      }
   }
}
