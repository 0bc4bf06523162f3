/*
 * Yields the trace records gathered on one change event argument object.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{

    interface IFailsafeObjectChangedEventArgsTraceInfo
    {
        IEnumerable<IFailsafeObjectChangedEventTraceInfo> GetTraceInfos();
    }
}
