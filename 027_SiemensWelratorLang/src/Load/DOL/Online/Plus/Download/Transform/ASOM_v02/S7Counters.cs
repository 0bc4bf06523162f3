/*
 * Declares the ASOM_v02 S7Counters transformer, which adds nothing to Transformer<ASObjectSimple>
 * except setting Parent to a new ASObjectSimple.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model.Extensions;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class S7Counters : Transformer<ASObjectSimple>
    {
        public S7Counters()
        {
            Parent = new ASObjectSimple();
        }
    }
}
