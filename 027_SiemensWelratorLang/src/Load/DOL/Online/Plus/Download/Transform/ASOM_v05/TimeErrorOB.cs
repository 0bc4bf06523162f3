/*
 * Inherits the ASOM_v04 TimeErrorOB, changing only Parent, which becomes this namespace's OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class TimeErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.TimeErrorOB
    {
        public TimeErrorOB()
        {
            Parent = new OB();
        }
    }
}
