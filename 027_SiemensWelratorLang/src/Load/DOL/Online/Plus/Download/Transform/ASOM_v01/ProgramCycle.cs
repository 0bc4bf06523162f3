/*
 * Transformer with no overrides of its own, only a new SWEventDefinition set as its parent in the
 * constructor.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class ProgramCycle : Transformer<SWEventDefinition>
{
    public ProgramCycle()
    {
        this.Parent = new SWEventDefinition();
    }
}
