/*
 * Bundles what an event filter needs while it runs. This includes the core context, the failsafe
 * object factory, the criteria evaluators for core object and block interface events, the
 * developer settings and a classifier. It also holds the identity of the event manager client the
 * filters serve. The constructor checks every service for null, but stores the client
 * identificator unchecked. TraceFilterEnabled is not stored. It asks the developer settings on
 * each read, so a change to that setting affects later reads without a new context.
 */
using Siemens.Automation.DomainServices.Interfaces.DCBase;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.DCBase.LookupTable;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    /// <summary>
    /// Define your context class here in order to access objects from FailsafeEventManager or even within framework
    /// </summary>
    public class EventFilterContext : IEventFilterContext
    {
        /// <summary>
        /// This is the same type the event args use as the key for their per-client trace info.
        /// </summary>
        public EventManagerClientIdentificator EventManagerClientIdentificator { get; }

        public bool TraceFilterEnabled
        {
            get
            {
                // Goes through the FailsafeDevSetting property, so two reads can return different
                // values if the setting changes in between.
                return FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.TraceFilterEnabled);
            }
        }

        /// <summary>
        /// GlobalContainer (ICoreContext).
        /// </summary>
        public ICoreContext CoreContext { get; }

        /// <summary>
        /// The failsafe object factory.
        /// </summary>
        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        /// <summary>
        /// The Criteria based evaluator for the IFailsafeCoreObjectChangedEventArgs
        /// </summary>
        public ICriteriaBasedEventFilterEvaluator<IFailsafeCoreObjectChangedEventArgs> CriteriaBasedCoreObjectEventFilterEvaluator { get; }

        /// <summary>
        /// The Criteria based evaluator for the IFailsafeBlockInterfaceChangedEventArgs
        /// </summary>
        public ICriteriaBasedEventFilterEvaluator<IFailsafeBlockInterfaceChangedEventArgs> CriteriaBasedBlockInterfaceEventFilterEvaluator { get; }

        /// <summary>
        /// The failsafe developer settings container
        /// </summary>        
        public IFailsafeDevSetting FailsafeDevSetting { get; }

        public IClassifier Classifier { get; }

        /// <summary>
        /// Initializes a new instance of the EventFilterContext class.
        /// </summary>
        public EventFilterContext(EventManagerClientIdentificator eventManagerClientIdentificator,
            ICoreContext coreContext,
            IFailsafeObjectFactory failsafeObjectFactory,
            ICriteriaBasedEventFilterEvaluator<IFailsafeCoreObjectChangedEventArgs> criteriaBasedCoreObjectEventFilterEvaluator,
            ICriteriaBasedEventFilterEvaluator<IFailsafeBlockInterfaceChangedEventArgs> criteriaBasedBlObjectEventFilterEvaluator,
            IFailsafeDevSetting failsafeDevSetting,
            IClassifier classifier
            )
        {
            this.EventManagerClientIdentificator = eventManagerClientIdentificator;
            CoreContext = coreContext ?? throw new ArgumentNullException(nameof(coreContext));
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            this.CriteriaBasedCoreObjectEventFilterEvaluator = criteriaBasedCoreObjectEventFilterEvaluator ?? throw new ArgumentNullException(nameof(criteriaBasedCoreObjectEventFilterEvaluator));
            // The constructor parameter named for block objects is the one that fills the block
            // interface evaluator.
            this.CriteriaBasedBlockInterfaceEventFilterEvaluator = criteriaBasedBlObjectEventFilterEvaluator ?? throw new ArgumentNullException(nameof(criteriaBasedBlObjectEventFilterEvaluator));
            FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
            Classifier = classifier ?? throw new ArgumentNullException(nameof(classifier));
        }
    }
}
