/*
 * Decides whether a change reported on an EAMTZTagData object counts for the overall safety
 * signature. FilterPredicate admits only events with a valid causing object whose changed raw
 * object has exactly the EAMTZTagData type id. CheckForMatches then asks the context's criteria
 * evaluator about three static criteria sets. It combines the attribute and relation sets with a
 * scan of the other objects changed under the same notification, and the tag-table relation set
 * with an accessibility check on the tag's tag table.
 */
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    using System;
    using System.Linq;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

    internal class EamtzTagDataEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        /// <summary>
        /// Interface attributes are keyed as (interface name, attribute name) pairs; the last pair
        /// names an expando interface by literal string and uses the full service attribute path as
        /// the attribute name.
        /// </summary>
        private static readonly IEventFilterCriteria<Tuple<string, string>> s_EventFilterCriteriaAttributes =
            new EventFilterCriteria<Tuple<string, string>>(
                EventObjectProperty.InterfaceAttribute,
                new[]
                {
                    // Generic Ems attributes
                    new Tuple<string, string>(typeof(ICoreAttributes).Name, "Comment"),
                    new Tuple<string, string>(typeof(ICoreAttributes).Name, "ModifiedTime"),
                    new Tuple<string, string>(
                        typeof(Automation.DomainServices.ITagService).Name,
                        "LoadRelevantModifiedTime"),
                    new Tuple<string, string>(
                        "ICoreExpandoAttributes",
                        "Siemens.Automation.DomainServices.TagService.LoadRelevantModifiedTime"),
                });

        private static readonly IEventFilterCriteria<RelationId> s_EventFilterCriteria =
           new EventFilterCriteria<RelationId>(
               EventObjectProperty.Relation,
               new[]
               {
                   // increase safety application version when a new simAccData is associated to SaeTag
                   SimpleAccData.InRelations.TagDataToSimpleAccData2,

                   // increase safety application version when a SaeTag was added/deleted to/from type/block
                   UserTypeData.SWObjectData2TypeOperandData,

                   // increase safety application consistency version when IdentContainerData changes,
                   // because symbols are directly located in identcontainers
                   IdentContainerData.InRelations.TagData2GlobalConstIdentContainerData
               });

        /// <summary>
        /// Used only in the second branch of CheckForMatches, and with the Whitelist rule rather
        /// than Blacklist.
        /// </summary>
        private static readonly IEventFilterCriteria<RelationId> s_EventFilterCriteriaTagTableParentChanged =
            new EventFilterCriteria<RelationId>(
                EventObjectProperty.Relation,
                new[] { Automation.DomainModel.TagTableContentData.TagTable });

        private readonly ISwUnitFilterAspects m_SwUnitFilterAspects;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public EamtzTagDataEventFilter(IFailsafeObjectFactory failsafeObjectFactory, ISwUnitFilterAspects swUnitFilterAspects)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_SwUnitFilterAspects = swUnitFilterAspects;
        }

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

            return eventArgs.CausingObject.HasValidCausingObject
                && (eventArgs.ChangedRawObject.GetObjectType().Id == Automation.DomainModel.EAMTZTagData.TypeId);
        }

        protected override bool CheckForMatches(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            // Past this check, the method collects every other object id changed under this
            // notification that a CPU provider uses and that resolves to a live data or code
            // block. The conditions short-circuit in that order, so lookups run only for monitored
            // ids; the list is built on every call.
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // Check additional relevant cases for retrieving EAMTZTagData changes
            var changedBlockTypeContextObjects =
                eventArgs.ModelChanges
                    .GetChangedObjects(eventArgs.NotificationId).ToList()
                    .Where(
                        t => (t != eventArgs.ChangedRawObject.Id)
                            && this.IsChangeOfMonitoredObject(eventFilterContext, t.ToString())
                            && this.IsTagChangeBlockTypeContext(eventFilterContext, t.ToString()))
                    .ToList();

            // Resolves the changed raw object as an ITag through the factory and takes its tag
            // table; the body reads the captured eventArgs, not its args parameter. Yields true
            // only when the safety host cannot access that table.
            Func<IFailsafeCoreObjectChangedEventArgs, bool> tagTableContentChangeToOurTagTable = args =>
            {
                var failsafeTagtable = m_FailsafeObjectFactory.Create<ITag>(eventArgs.ChangedRawObject).Tagtable;

                return !this.m_SwUnitFilterAspects.IsObjectAccessibleBySafetyHost(failsafeTagtable);
            };

            // Filter matches if one of the monitored ems attributes or relations has changed
            bool returnValue =
                (eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                    this.FilterName,
                    FilterRuleType.Blacklist,
                    eventArgs,
                    s_EventFilterCriteriaAttributes)
                 && (!this.IsRelevantLinkChange(eventFilterContext, eventArgs) || changedBlockTypeContextObjects.Any()))
                || (eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                    this.FilterName,
                    FilterRuleType.Whitelist,
                    eventArgs,
                    s_EventFilterCriteriaTagTableParentChanged)
                 && tagTableContentChangeToOurTagTable(eventArgs));

            // If the evaluator returns true for the attribute criteria and IsRelevantLinkChange is
            // false, the first branch matches; if IsRelevantLinkChange is true, it matches only
            // when changedBlockTypeContextObjects is non-empty. A TagTable relation change matches
            // through the second branch only when the lambda reports the table as not accessible.
            return returnValue;
        }

        private bool IsRelevantLinkChange(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            // Passes the runtime type name, not FilterName, as the filter name.
            bool returnValue = eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
               this.GetType().Name,
               FilterRuleType.Blacklist,
               eventArgs,
               s_EventFilterCriteria);

            return returnValue;
        }

        private bool IsChangeOfMonitoredObject(IEventFilterContext eventFilterContext, string objectId)
        {
            // The cast requires the context to implement
            // IFailsafeOverallSignatureEventFilterContext, otherwise InvalidCastException is
            // thrown; with no CPU providers the result is false.
            bool returnValue = ((IFailsafeOverallSignatureEventFilterContext)eventFilterContext).FailsafeOverallSignatureFilterEvtalinbleDataProvider.CpuProvider.Any(cpuProvider => cpuProvider.UsesObjectId(objectId));
            return returnValue;
        }

        private bool IsTagChangeBlockTypeContext(IEventFilterContext eventFilterContext, string objectId)
        {
            // Objects that are null, invalid, deleted, being deleted, or EAMTZTagData themselves
            // give false.
            ICoreObject coreObject = eventFilterContext.CoreContext.LookupInstance(ObjectId.Parse(objectId));
            if (this.IsValidCoreObject(coreObject) && !this.IsTagChange(coreObject))
            {
                TypeId typeId = coreObject.GetObjectType().Id;
                // Exact type id match, unlike IsTagChange, which uses IsTypeOf.
                return typeId == DataBlockData.TypeId || typeId == CodeBlockData.TypeId;
            }

            return false;
        }

        private bool IsValidCoreObject(ICoreObject coreObject)
        {
            bool returnValue = coreObject != null
                && !coreObject.IsDeleted
                && !coreObject.IsDeleting
                && coreObject.IsValid;

            return returnValue;
        }

        private bool IsTagChange(ICoreObject coreObject)
        {
            bool returnValue = coreObject.IsTypeOf(typeof(Automation.DomainModel.EAMTZTagData));

            return returnValue;
        }
    }
}
