/*
 * Extends ASOM_v09.SWObject, assigning a new ASObjectES to Parent at construction.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class SWObject : ASOM_v09.SWObject
   {
      public SWObject()
      {
         Parent = new ASObjectES();
      }
   }
}
