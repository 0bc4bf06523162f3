/*
 * Supplies the event filter lists and the filter context used for access control protection. Core
 * object change events have separate pre, main and post filter lists, and block interface change
 * events have their own list, each returned by a getter. GetEventFilterContext combines the
 * caller's core context, object factory and classifier with the dev setting dispatch and two
 * criteria evaluators. All of these are tagged with the AccessControlProtection client identifier.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.AccessControl.EventFilter;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal class FailsafeAccessControlEventFilterFactory : IFailsafeAccessControlEventFilterFactory
    {
        /// <summary>
        /// Null until the first GetEventFilterContext call, which creates it; later contexts reuse
        /// the same instance.
        /// </summary>
        private ICriteriaBasedEventFilterEvaluator<IFailsafeCoreObjectChangedEventArgs>
            m_CriteriaBasedCoreObjectEventFilterEvaluator;

        private ICriteriaBasedEventFilterEvaluator<IFailsafeBlockInterfaceChangedEventArgs>
            m_CriteriaBasedBlockInterfaceEventFilterEvaluator;

        /// <summary>
        /// Built once per factory, and GetEventPreFilter returns this same list object on every
        /// call.
        /// </summary>
        private readonly IList<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> m_EventPreFilter = new List<IEventFilter<IFailsafeCoreObjectChangedEventArgs>>
        {
            new GenericAttributeBasedEventFilter(),
            new GenericRelationBasedEventFilter()
        };

        /// <summary>
        /// Filled in the constructor rather than inline because CycleEventDataEventFilter needs the
        /// injected eventSupport.
        /// </summary>
        private readonly IList<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> m_EventMainFilter;

        private readonly IList<IEventFilter<IFailsafeBlockInterfaceChangedEventArgs>> m_EventBlockInterfaceFilter =
            new List<IEventFilter<IFailsafeBlockInterfaceChangedEventArgs>>
            {
                new UdtBlockInterfaceEventFilter(false),
                new BlockBlockInterfaceEventFilter(false),
            };

        private IFailsafeDevSettingDispatch FailsafeDevSettingDispatch { get; }        

        /// <summary>
        /// Both arguments are required; eventSupport is checked first, so when both are null the
        /// ArgumentNullException names eventSupport.
        /// </summary>
        public FailsafeAccessControlEventFilterFactory(IFailsafeDevSettingDispatch failsafeDevSettingDispatch, IOBEventSupport eventSupport)
        {
            if (eventSupport == null)
            {
                throw new ArgumentNullException(nameof(eventSupport));
            }
            FailsafeDevSettingDispatch = failsafeDevSettingDispatch ?? throw new ArgumentNullException(nameof(failsafeDevSettingDispatch));
            m_EventMainFilter = new List<IEventFilter<IFailsafeCoreObjectChangedEventArgs>>
            {
                new GenericObjectTypeFilter(),
                new CycleEventDataEventFilter(eventSupport)
            };
        }

        public IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventPreFilter()
        {
            return m_EventPreFilter;
        }

        public IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventMainFilter()
        {
            return m_EventMainFilter;
        }

        /// <summary>
        /// Being an iterator, this creates a new FolderBasedUsedFBlocksEventFilter each time the
        /// result is enumerated, unlike the other getters, which return stored lists.
        /// </summary>
        public IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventPostFilter()
        {
            yield return new FolderBasedUsedFBlocksEventFilter();
        }

        public IEnumerable<IEventFilter<IFailsafeBlockInterfaceChangedEventArgs>> GetEventBlockInterfaceFilter()
        {
            return m_EventBlockInterfaceFilter;
        }

        /// <summary>
        /// Each call builds a new context, but the two evaluators passed in are created once and
        /// then shared by every context this factory produces.
        /// </summary>
        public IEventFilterContext GetEventFilterContext(ICoreContext coreContext, IFailsafeObjectFactory failsafeObjectFactory, IClassifier classifier)
        {
            return new EventFilterContext(
                EventManagerClientIdentificator.AccessControlProtection,
                coreContext,
                failsafeObjectFactory,
                GetCriteriaBasedCoreObjectEventFilterEvaluator(),
                GetCriteriaBasedBlockInterfaceEventFilterEvaluator(),
                FailsafeDevSettingDispatch,
                classifier);
        }

        private ICriteriaBasedEventFilterEvaluator<IFailsafeCoreObjectChangedEventArgs> GetCriteriaBasedCoreObjectEventFilterEvaluator()
        {
            // The null-coalescing assignment creates the evaluator only when the field is null. On
            // the first call the field is null, so an evaluator is built and stored. On the second
            // call the stored instance is returned unchanged.
            return m_CriteriaBasedCoreObjectEventFilterEvaluator ?? (m_CriteriaBasedCoreObjectEventFilterEvaluator =
                       new CriteriaBasedCoreObjectEventFilterEvaluator(EventManagerClientIdentificator.AccessControlProtection, FailsafeDevSettingDispatch));
        }

        private ICriteriaBasedEventFilterEvaluator<IFailsafeBlockInterfaceChangedEventArgs> GetCriteriaBasedBlockInterfaceEventFilterEvaluator()
        {
            // Follows the same create-once pattern as the core object evaluator, using the same
            // client identifier and dispatch.
            return m_CriteriaBasedBlockInterfaceEventFilterEvaluator ?? (m_CriteriaBasedBlockInterfaceEventFilterEvaluator =
                       new CriteriaBasedBlockInterfaceEventFilterEvaluator(EventManagerClientIdentificator.AccessControlProtection, FailsafeDevSettingDispatch));
        }
    }
}
