/*
 * Reuses the ASOM_v01 time-of-day event transformer for ASOM_v02. The constructor replaces Parent
 * with the SWEventDefinition of this namespace.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Extensions;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class TimeOfDayEvent : ASOM_v01.TimeOfDayEvent
    {
        public TimeOfDayEvent()
        {
            Parent = new SWEventDefinition();
        }
    }
}
