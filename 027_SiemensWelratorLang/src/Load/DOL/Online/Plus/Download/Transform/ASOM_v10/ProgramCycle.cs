/*
 * Extends ASOM_v09.ProgramCycle, replacing Parent with this namespace's SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class ProgramCycle : ASOM_v09.ProgramCycle
   {
      public ProgramCycle()
      {
         Parent = new SWEventDefinition();
      }
   }
}
