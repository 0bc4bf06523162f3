/*
 * Reuses the v10 SWObject with an ASObjectES parent. The v11 PlcContentInfo uses it as Parent, so
 * that chain runs PlcContentInfo, SWObject, ASObjectES.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomLoading;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class SWObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.SWObject
    {
        public SWObject() : base()
        {
            this.Parent = new ASObjectES();
        }
    }
}
