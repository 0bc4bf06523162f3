/*
 * Reuses the ASOM_v01 program-cycle OB transformer for ASOM_v02; only the constructor differs, and
 * it replaces Parent with a new OB.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class ProgramCycleOB : ASOM_v01.ProgramCycleOB
    {
        public ProgramCycleOB()
        {
            Parent = new OB();
        }
    }
}
