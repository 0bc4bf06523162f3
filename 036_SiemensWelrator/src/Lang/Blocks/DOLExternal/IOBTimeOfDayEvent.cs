/*
 * Extends IOBEventBase with a time-of-day schedule: a DateTime start, a local time flag, and
 * execution, state, threshold and weekday as plain ints.
 */
using System;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    public interface IOBTimeOfDayEvent : IOBEventBase
    {
        int Execution { get; set; }

        bool LocalTime { get; set; }

        DateTime Start { get; set; }

        int State { get; set; }

        int Threshold { get; set; }

        int Weekday { get; set; }
    }
}
