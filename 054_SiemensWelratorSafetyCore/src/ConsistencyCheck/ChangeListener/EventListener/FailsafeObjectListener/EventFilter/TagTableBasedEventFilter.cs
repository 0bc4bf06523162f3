/*
 * Reports tag table changes that touch unit membership or element access and leave the table
 * unreachable from a safety host. FilterPredicate admits only events that have a valid causing
 * object on an object with the tag table type id. CheckForMatches asks the context's evaluator,
 * under the positive rule, whether the ElementAccess or BelongsToUnit attribute changed. If either
 * did, the object is wrapped as an ITagtable and passed to ISwUnitFilterAspects. The result is
 * inverted, and events that change neither attribute never match.
 */
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    using System;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

    /// <summary>
    /// Represents a tag table based event filter used by the failsafe object listener.
    /// </summary>
    internal class TagTableBasedEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        /// <summary>
        /// Accessibility rules come through the same interface the UDT filter uses and are supplied
        /// by the caller.
        /// </summary>
        private readonly ISwUnitFilterAspects m_SwUnitFilterAspects;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <summary>
        /// Attribute names come from nameof on the tag table data type, so they follow renames of
        /// those members.
        /// </summary>
        private readonly IEventFilterCriteria<string> m_EventFilterCriteriaUnitAccessibility = new EventFilterCriteria<string>(
            EventObjectProperty.Attribute,
            nameof(EAMTZTagTableData.ElementAccess));

        private readonly IEventFilterCriteria<string> m_EventFilterCriteriaBelongsToUnitChange =
            new EventFilterCriteria<string>(
                EventObjectProperty.Attribute,
                nameof(EAMTZTagTableData.BelongsToUnit));

        /// <summary>
        /// Constructs an instance of <see cref="TagTableBasedEventFilter"/>.
        /// </summary>
        public TagTableBasedEventFilter(
            IFailsafeObjectFactory failsafeObjectFactory,
            ISwUnitFilterAspects swUnitFilterAspects)
        {
            this.m_FailsafeObjectFactory = failsafeObjectFactory;
            this.m_SwUnitFilterAspects = swUnitFilterAspects;
        }

        /// <inheritdoc />
        protected override bool FilterPredicate(
            IEventFilterContext eventFilterContext,
            IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            return eventArgs.CausingObject.HasValidCausingObject
                   && eventArgs.ChangedRawObject.GetObjectType().Id == EAMTZTagTableData.TypeId;
        }

        /// <inheritdoc />
        protected override bool CheckForMatches(
            IEventFilterContext eventFilterContext,
            IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            if (eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                    this.FilterName,
                    FilterRuleType.Positive,
                    eventArgs,
                    this.m_EventFilterCriteriaUnitAccessibility)
                || eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                    this.FilterName,
                    FilterRuleType.Positive,
                    eventArgs,
                    this.m_EventFilterCriteriaBelongsToUnitChange))
            {
                var tagTable = this.m_FailsafeObjectFactory.Create<ITagtable>(eventArgs.ChangedRawObject);
                // Example: an ElementAccess change on a tag table that belongs to a non-default
                // unit with the Safety key makes the aspects return true, so no match is reported.
                return !this.m_SwUnitFilterAspects.IsObjectAccessibleBySafetyHost(tagTable);
            }

            // Changes limited to other attributes or relations do not match.
            return false;
        }
    }
}
