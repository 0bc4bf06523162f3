namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    using Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interfaces;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

    /// <summary>
    /// Defines an <see cref="EventFilterContext"/> containing all failsafe references defining failsafe safety signature
    /// </summary>
    internal class FailsafeOverallSignatureEventFilterContext : EventFilterContext, IFailsafeOverallSignatureEventFilterContext
    {
        /// <summary>
        /// Passes the global consistency check signature listener (the client its factory's evaluators use) as the client identificator to the base class. Filters using
        /// this context are registered for the consistency check client.
        /// </summary>
        public FailsafeOverallSignatureEventFilterContext(ICoreContext coreContext, IFailsafeObjectFactory failsafeObjectFactory, ICriteriaBasedEventFilterEvaluator<IFailsafeCoreObjectChangedEventArgs> criteriaBasedCoreObjectEventFilterEvaluator, ICriteriaBasedEventFilterEvaluator<IFailsafeBlockInterfaceChangedEventArgs> criteriaBasedBlockInterfaceEventFilterEvaluator, IFailsafeOverallSignatureFilterEvtalinbleDataProvider failsafeOverallSignatureFilterEvtalinbleDataProvider, IFailsafeDevSetting failsafeDevSetting, IClassifier classifier)
            : base(EventManagerClientIdentificator.GlobalConsistencyCheckSignatureListener, coreContext, failsafeObjectFactory, criteriaBasedCoreObjectEventFilterEvaluator, criteriaBasedBlockInterfaceEventFilterEvaluator, failsafeDevSetting, classifier)
        {
            // Fails at construction, so that EamtzTagDataEventFilter can always reach the CPU
            // providers through this property.
            this.FailsafeOverallSignatureFilterEvtalinbleDataProvider = failsafeOverallSignatureFilterEvtalinbleDataProvider ?? throw new System.ArgumentNullException(nameof(failsafeOverallSignatureFilterEvtalinbleDataProvider));
        }

        /// <summary>
        /// EamtzTagDataEventFilter reads the CPU providers through this property to decide which
        /// object ids are monitored.
        /// </summary>
        public IFailsafeOverallSignatureFilterEvtalinbleDataProvider FailsafeOverallSignatureFilterEvtalinbleDataProvider { get; }
    }
}
