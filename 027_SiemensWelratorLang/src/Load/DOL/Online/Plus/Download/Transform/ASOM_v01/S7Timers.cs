/*
 * Transformer with no behaviour of its own beyond its constructor, which sets a new ASObjectSimple
 * as its parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class S7Timers : Transformer<ASObjectSimple>
{
    public S7Timers()
    {
        this.Parent = new ASObjectSimple();
    }
}
