/*
 * Keeps the v10 PeripheralAccessErrorOB and sets its Parent to the v11 OB. The assignment follows
 * base(), so its value is the one that stays.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class PeripheralAccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.PeripheralAccessErrorOB
    {
        public PeripheralAccessErrorOB() : base()
        {
            Parent = new OB();
        }
    }
}
