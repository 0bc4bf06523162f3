/*
 * The ASOM_v07 program change transformer reuses the ASOM_v06 behaviour, with a new ASObjectSimple
 * as its parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class PlcProgramChange : ASOM_v06.PlcProgramChange
    {
        public PlcProgramChange()
        {
            Parent = new ASObjectSimple();
        }
    }
}
