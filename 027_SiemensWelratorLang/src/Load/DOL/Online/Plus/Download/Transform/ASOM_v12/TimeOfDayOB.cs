/*
 * Keeps the inherited behaviour and sets Parent to a new OB from this namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class TimeOfDayOB : ASOM_v11.TimeOfDayOB
    {
        public TimeOfDayOB()
        {
            Parent = new OB();
        }
    }
}
