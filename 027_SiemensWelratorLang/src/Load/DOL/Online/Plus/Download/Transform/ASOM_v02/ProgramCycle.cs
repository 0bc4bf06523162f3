/*
 * Reuses the ASOM_v01 program-cycle transformer for ASOM_v02 and changes only its Parent.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Extensions;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class ProgramCycle : ASOM_v01.ProgramCycle
    {
        public ProgramCycle()
        {
            // This resolves to the ASOM_v02 SWEventDefinition declared in this namespace.
            Parent = new SWEventDefinition();
        }
    }
}
