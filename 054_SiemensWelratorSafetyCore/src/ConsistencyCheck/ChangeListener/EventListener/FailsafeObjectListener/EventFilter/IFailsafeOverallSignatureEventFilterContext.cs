/*
 * Extends the general event filter context with the data provider whose set of per-CPU providers
 * the overall signature filtering reads.
 */
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    internal interface IFailsafeOverallSignatureEventFilterContext : IEventFilterContext
    {
        IFailsafeOverallSignatureFilterEvtalinbleDataProvider FailsafeOverallSignatureFilterEvtalinbleDataProvider { get; }

    }
}
