/*
 * ASOM_v10 PlcProgramChange, derived from ASOM_v09; its Parent is directly a new ASObjectSimple.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class PlcProgramChange : ASOM_v09.PlcProgramChange
    {
        public PlcProgramChange() {
            Parent = new ASObjectSimple(); }
    }
}
