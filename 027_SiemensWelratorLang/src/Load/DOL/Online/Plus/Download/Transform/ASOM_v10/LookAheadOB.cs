/*
 * Extends ASOM_v09.LookAheadOB and sets Parent to this namespace's OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class LookAheadOB : ASOM_v09.LookAheadOB
   {
      public LookAheadOB()
      {
         Parent = new OB();
      }
   }
}
