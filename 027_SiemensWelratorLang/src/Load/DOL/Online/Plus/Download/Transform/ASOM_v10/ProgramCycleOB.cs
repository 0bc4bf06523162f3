/*
 * Extends ASOM_v09.ProgramCycleOB and sets Parent to this namespace's OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class ProgramCycleOB : ASOM_v09.ProgramCycleOB
   {
      public ProgramCycleOB()
      {
         Parent = new OB();
      }
   }
}
