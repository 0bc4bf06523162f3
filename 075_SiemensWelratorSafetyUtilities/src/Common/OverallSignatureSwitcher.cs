namespace Siemens.Welrator.Safety.Utilities.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Safety.Interface.ConsistencyCheckService;
    using Safety.Interface.FOM;

    /// <summary>
    /// Class <see cref="OverallSignatureSwitcher"/>.
    /// </summary>
    internal class OverallSignatureSwitcher : IDisposable
    {
        private readonly IOverallSignatureEvent m_OverallSignatureEvent;

        private readonly IEnumerable<IFCpu> m_FCpus;

        /// <summary>
        /// Initializes an instance of the <see cref="OverallSignatureSwitcher"/> class.
        /// </summary>
        /// <param name="overallSignatureEvent">The event interface new OSSig object.</param>
        /// <param name="fCpus">The list of FCpus whose consistency changed event is suspended.</param>
        public OverallSignatureSwitcher(IOverallSignatureEvent overallSignatureEvent, IEnumerable<IFCpu> fCpus)
        {
            m_OverallSignatureEvent = overallSignatureEvent;
            m_FCpus = fCpus;

            // The events are suspended as soon as the object is built. Dispose must be called to
            // resume them. The enumerable is enumerated again in Dispose, so it should give the
            // same CPUs both times.
            m_FCpus.ToList().ForEach(t => m_OverallSignatureEvent.SuspendConsistencyChangedEvent(t));
        }

        /// <summary>
        /// Switches back to old state of the consistency changed event handling.
        /// </summary>
        public void Dispose()
        {
            // Each CPU that was suspended in the constructor is resumed once.
            m_FCpus.ToList().ForEach(t => m_OverallSignatureEvent.ResumeConsistencyChangedEvent(t));
        }
    }
}
