using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener
{
    /// <summary>
    /// Creates context and filter for object based FailsafeOverallSignatureEventFilter
    /// </summary>
    internal interface IFailsafeOverallSignatureEventFilterFactory
    {
        /// <summary>
        /// The pre filters and the main filters both act on core-object change events. They are
        /// returned separately so the cheaper pre-stage can run before the main stage.
        /// </summary>
        IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventPreFilter();
        /// <summary>
        /// Main filter stage for core-object change events.
        /// </summary>
        IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventMainFilter();
        /// <summary>
        /// Block-interface changes carry their own event-args type, so they get their own filter
        /// list.
        /// </summary>
        IEnumerable<IEventFilter<IFailsafeBlockInterfaceChangedEventArgs>> GetEventBlockInterfaceFilter();

        /// <summary>
        /// Get a context which the FailsafeOverallSignatureEventFilter need for filtering
        /// </summary>
        /// <param name="coreContext">utilized protection level</param>
        /// <param name="filterEvtalinbleDataProvider">provider for a collection of all cpus and containing overallsignature object and failsafeobject ids</param>
        /// <param name="classifier">container span classifier for special container (cpu and overallsignature object)</param>
        IFailsafeOverallSignatureEventFilterContext GetFailsafeOverallSignatureEventFilterContext(
            ICoreContext coreContext,
            IFailsafeObjectFactory failsafeObjectFactory, 
            IFailsafeOverallSignatureFilterEvtalinbleDataProvider filterEvtalinbleDataProvider,
            IClassifier classifier);
    }
}
