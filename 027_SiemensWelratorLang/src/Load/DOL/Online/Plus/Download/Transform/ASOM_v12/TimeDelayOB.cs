/*
 * Keeps the inherited behaviour and sets Parent to a new OB from this namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class TimeDelayOB : ASOM_v11.TimeDelayOB
    {
        public TimeDelayOB()
        {
            Parent = new OB();
        }
    }
}
