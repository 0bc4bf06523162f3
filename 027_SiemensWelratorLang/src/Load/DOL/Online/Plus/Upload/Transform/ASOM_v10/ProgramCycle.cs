/*
 * ASOM_v10 ProgramCycle and ProgramCycleOB, derived from ASOM_v09. Their Parents are a new
 * SWEventDefinition and a new OB respectively.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ProgramCycle : ASOM_v09.ProgramCycle
    {
        public ProgramCycle() {
            Parent = new SWEventDefinition(); }
    }

    internal class ProgramCycleOB : ASOM_v09.ProgramCycleOB
    {
        public ProgramCycleOB() {
            Parent = new OB(); }
    }
}
