/*
 * Reuses the v10 PlcContentInfo with the v11 SWObject as Parent. The configuration wraps an
 * instance of it in PlcContentInfoLoadableTransformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomLoading;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class PlcContentInfo : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.PlcContentInfo
    {
        public PlcContentInfo() : base()
        {
            this.Parent = new SWObject();
        }
    }
}
