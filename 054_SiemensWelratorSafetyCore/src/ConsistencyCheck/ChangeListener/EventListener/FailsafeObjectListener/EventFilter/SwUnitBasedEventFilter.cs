/*
 * Examines change events on software-unit objects and reports a match when a safety unit loses a
 * reference whose target is used by an F program. FilterPredicate admits only events that have a
 * valid causing object and whose changed raw object has the unit type id. CheckForMatches chains
 * three checks with &&. First, the evaluator's positive rule must pass for the References or
 * ReferencesDataBlock relation. Second, the changed object must resolve to a unit that is a safety
 * host and not a system library blocks host. Third, at least one removed link must point at an
 * object that a CPU provider reports as used.
 */
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    using System;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SwUnit;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
    using Siemens.Welrator.Lang.Model.ProgUnit;

    /// <summary>
    /// Represents a software unit based event filter used by the failsafe object listener.
    /// </summary>
    internal class SwUnitBasedEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        /// <summary>
        /// Used only to try to wrap the changed raw object as an ISwUnit; no state is kept between
        /// events.
        /// </summary>
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <summary>
        /// Relation criteria built once per filter instance and reused for every event passed to
        /// the evaluator.
        /// </summary>
        private readonly IEventFilterCriteria<RelationId> m_EventFilterCriteriaUnitRelation = new EventFilterCriteria<RelationId>(
            EventObjectProperty.RelationId,
            UnitData.References,
            UnitData.ReferencesDataBlock);

        /// <summary>
        /// Constructs an instance of <see cref="SwUnitBasedEventFilter"/>.
        /// </summary>
        public SwUnitBasedEventFilter(IFailsafeObjectFactory failsafeObjectFactory)
        {
            this.m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <inheritdoc />
        protected override bool FilterPredicate(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // Both conditions must hold; the type test compares the changed raw object's object
            // type id with the unit type id.
            return eventArgs.CausingObject.HasValidCausingObject
                   && eventArgs.ChangedRawObject.GetObjectType().Id == UnitData.TypeId;
        }

        /// <inheritdoc />
        protected override bool CheckForMatches(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            return eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                       this.FilterName,
                       FilterRuleType.Positive,
                       eventArgs,
                       m_EventFilterCriteriaUnitRelation)
                   && this.IsSafetySwUnit(eventArgs.ChangedRawObject)
                   && this.IsRelationDestinationUsedInFProgram(eventFilterContext, eventArgs);
        }

        /// <summary>
        /// If TryCreate cannot wrap the object, the result is false without reading any flags;
        /// otherwise the unit must host safety and must not host system library blocks.
        /// </summary>
        private bool IsSafetySwUnit(ICoreObject swCoreObject)
        {
            return this.m_FailsafeObjectFactory.TryCreate(swCoreObject, out ISwUnit swUnit)
                   && swUnit.IsSafetyHost
                   && !swUnit.IsSystemLibraryBlocksHost;
        }

        /// <summary>
        /// Only removed links count, so an event with added or unchanged links only returns false;
        /// Any stops at the first destination found in use.
        /// </summary>
        private bool IsRelationDestinationUsedInFProgram(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            return eventArgs.ObjectChanges.GetChangedLinks()
                .Where(l => l.IsRemoved)
                .Select(lc => lc.LinkDestination)
                .Any(o => this.IsUsedInFProgram(eventFilterContext, o));
        }

        /// <summary>
        /// The cast requires the context to implement IFailsafeOverallSignatureEventFilterContext,
        /// or it throws InvalidCastException; the object id is turned into a string and one
        /// provider reporting its use is enough.
        /// </summary>
        private bool IsUsedInFProgram(IEventFilterContext eventFilterContext, ICoreObject co)
        {
            return ((IFailsafeOverallSignatureEventFilterContext)eventFilterContext).FailsafeOverallSignatureFilterEvtalinbleDataProvider.CpuProvider
                .Any(cpuProvider => cpuProvider.UsesObjectId(co.Id.ToString()));
        }
    }
}
