/*
 * Sets Parent to a new ASObjectES, and each instance creates its own.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class SWObject : ASOM_v11.SWObject {
        public SWObject() {
            Parent = new ASObjectES();
        }
    }
}
