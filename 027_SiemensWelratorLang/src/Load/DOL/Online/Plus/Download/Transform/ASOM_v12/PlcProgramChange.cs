/*
 * Inherits its behaviour and gives each instance its own new ASObjectSimple as Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class PlcProgramChange : ASOM_v11.PlcProgramChange {
        public PlcProgramChange() {
            Parent = new ASObjectSimple();
        }
    }
}
