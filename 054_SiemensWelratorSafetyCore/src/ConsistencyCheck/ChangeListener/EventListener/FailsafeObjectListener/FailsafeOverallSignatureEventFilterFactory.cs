/*
 * Supplies the fixed sets of event filters and the filter context used for the failsafe
 * overall-signature change listener. The pre-filters and block-interface filters need no
 * dependencies, so they are built when their fields are initialized. The main filters need the
 * constructor arguments and are built after those arguments are checked. Several main filters
 * share one SwUnitFilterAspects instance. Each getter returns the stored list itself, so every
 * caller gets the same instances. Each call to GetFailsafeOverallSignatureEventFilterContext
 * builds a new context with two new evaluators, both tied to the stored dev-setting dispatch.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener
{
    internal class FailsafeOverallSignatureEventFilterFactory : IFailsafeOverallSignatureEventFilterFactory
    {
        /// <summary>
        /// Assigned only in the constructor, because its filters depend on the constructor
        /// arguments.
        /// </summary>
        private readonly IList<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> m_EventMainFilter;

        private IFailsafeDevSettingDispatch FailsafeDevSettingDispatch { get; }

        /// <summary>
        /// Built once per factory with no dependencies; the filters are kept in the order listed.
        /// </summary>
        private readonly IList<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> m_EventPreFilter = new List<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> {
            new GenericAttributeBasedEventFilter(),
            new GenericRelationBasedEventFilter()
        };

        /// <summary>
        /// Both block-interface filters are created with the same true argument.
        /// </summary>
        private readonly IList<IEventFilter<IFailsafeBlockInterfaceChangedEventArgs>> m_EventBlockInterfaceFilter =
            new List<IEventFilter<IFailsafeBlockInterfaceChangedEventArgs>>
            {
            new UdtBlockInterfaceEventFilter(true),
            new BlockBlockInterfaceEventFilter(true)
            };

        /// <summary>
        /// The null checks run in order: eventSupport, then failsafeObjectFactory, then
        /// failsafeDevSettingDispatch. If several are null, the ArgumentNullException names the
        /// first one in that order.
        /// </summary>
        public FailsafeOverallSignatureEventFilterFactory(IFailsafeDevSettingDispatch failsafeDevSettingDispatch, IOBEventSupport eventSupport, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (eventSupport == null)
            {
                throw new ArgumentNullException("eventSupport");
            }
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }
            FailsafeDevSettingDispatch = failsafeDevSettingDispatch ?? throw new ArgumentNullException("failsafeDevSettingDispatch");

            // One instance is passed to the block, UDT, EamtzTagData and tag-table filters, so any
            // state it holds is common to those four.
            var swUnitFilterAspects = new SwUnitFilterAspects();

            // eventSupport reaches only CycleEventDataEventFilter, while failsafeObjectFactory
            // goes to six of the nine filters. The factory does not keep its own reference to
            // either argument.
            m_EventMainFilter = new List<IEventFilter<IFailsafeCoreObjectChangedEventArgs>>
            {
                new PlcAttributeBasedEventFilter(failsafeObjectFactory),
                new LoadableSWObjectS7DataEventFilter(),
                new BlockBasedEventFilter(failsafeObjectFactory, swUnitFilterAspects),
                new FolderBasedEventFilter(),
                new UdtEventFilter(failsafeObjectFactory, swUnitFilterAspects),
                new CycleEventDataEventFilter(eventSupport),
                new EamtzTagDataEventFilter(failsafeObjectFactory, swUnitFilterAspects),
                new TagTableBasedEventFilter(failsafeObjectFactory, swUnitFilterAspects),
                new SwUnitBasedEventFilter(failsafeObjectFactory)
            };
        }

        /// <summary>
        /// Returns the field itself rather than a copy, so every call yields the same list.
        /// </summary>
        public IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventPreFilter()
        {
            return m_EventPreFilter;
        }

        public IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventMainFilter()
        {
            return m_EventMainFilter;
        }

        public IEnumerable<IEventFilter<IFailsafeBlockInterfaceChangedEventArgs>> GetEventBlockInterfaceFilter()
        {
            return m_EventBlockInterfaceFilter;
        }

        /// <summary>
        /// The failsafeObjectFactory given here is passed straight to the context and is unrelated
        /// to the one given to the constructor. Each call creates fresh evaluators, so contexts
        /// never share evaluator instances.
        /// </summary>
        public IFailsafeOverallSignatureEventFilterContext GetFailsafeOverallSignatureEventFilterContext(ICoreContext coreContext, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeOverallSignatureFilterEvtalinbleDataProvider filterEvtalinbleDataProvider, IClassifier classifier)
        {
            return new FailsafeOverallSignatureEventFilterContext(coreContext, failsafeObjectFactory,
                GetCriteriaBasedCoreObjectEventFilterEvaluator(), GetCriteriaBasedBlockInterfaceEventFilterEvaluator(),
                filterEvtalinbleDataProvider, FailsafeDevSettingDispatch, classifier);
        }

        /// <summary>
        /// The evaluator is identified as the GlobalConsistencyCheckSignatureListener client and
        /// uses the dispatch stored at construction.
        /// </summary>
        private ICriteriaBasedEventFilterEvaluator<IFailsafeCoreObjectChangedEventArgs> GetCriteriaBasedCoreObjectEventFilterEvaluator()
        {
            return new CriteriaBasedCoreObjectEventFilterEvaluator(EventManagerClientIdentificator.GlobalConsistencyCheckSignatureListener, FailsafeDevSettingDispatch);
        }

        /// <summary>
        /// Uses the same client identifier and dispatch as the core-object evaluator, but is typed
        /// for block-interface change events.
        /// </summary>
        private ICriteriaBasedEventFilterEvaluator<IFailsafeBlockInterfaceChangedEventArgs> GetCriteriaBasedBlockInterfaceEventFilterEvaluator()
        {
            return new CriteriaBasedBlockInterfaceEventFilterEvaluator(EventManagerClientIdentificator.GlobalConsistencyCheckSignatureListener, FailsafeDevSettingDispatch);
        }
    }
}
