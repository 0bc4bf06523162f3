/*
 * Reuses the v10 ProgramCycleOB with the v11 OB as Parent. The configuration places its
 * transformer first in the IECPL object list.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class ProgramCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.ProgramCycleOB
    {
        public ProgramCycleOB() : base()
        {
            Parent = new OB();
        }
    }
}
