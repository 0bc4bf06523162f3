/*
 * Inherits its behaviour and sets Parent to this namespace's SWObject, whose own Parent is an
 * ASObjectES.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class PlcContentInfo : ASOM_v11.PlcContentInfo {
        public PlcContentInfo() {
            Parent = new SWObject();
        }
    }
}
