/*
 * Derives from the ASOM_v04 PeripheralAccessErrorOB and only replaces Parent with a new OB from
 * this namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class PeripheralAccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.PeripheralAccessErrorOB
    {
        public PeripheralAccessErrorOB()
        {
            Parent = new OB();
        }
    }
}
