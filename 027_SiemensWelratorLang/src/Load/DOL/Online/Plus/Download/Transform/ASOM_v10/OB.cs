/*
 * Extends ASOM_v09.OB, giving it a new FunctionalObjectWithDB as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class OB : ASOM_v09.OB
   {
      public OB()
      {
         Parent = new FunctionalObjectWithDB();
      }
   }
}
