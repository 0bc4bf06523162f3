/*
 * Inherits its behaviour and sets Parent to a new OB of this namespace, whose Parent is
 * FunctionalObjectWithDB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class PeripheralAccessErrorOB : ASOM_v11.PeripheralAccessErrorOB {
        public PeripheralAccessErrorOB() {
            Parent = new OB();
        }
    }
}
