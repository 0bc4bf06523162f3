/*
 * Reuses the v10 PlcProgramChange with an ASObjectSimple parent. The configuration hands a new
 * instance to PlcProgramChangeLoadableTransformer on each call.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class PlcProgramChange : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.PlcProgramChange
    {
        public PlcProgramChange() : base()
        {
            this.Parent = new ASObjectSimple();
        }
    }
}
