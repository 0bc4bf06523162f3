using System;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    /// <summary>
    /// Filter that notifies any changes on folder-based objects like the change of the folder name which needs to be reflected by
    /// the F-Testeditor.
    /// </summary>
    public class FolderBasedEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        /// <summary>
        /// A criteria object that filters the name attribute of the changed object.
        /// </summary>        
        private readonly IEventFilterCriteria<string> m_EventFilterCriteriaPlusPlc =
            new EventFilterCriteria<string>(EventObjectProperty.AttributeName, "Name");

        /// <summary>
        /// A filter criteria object that filters a specifiy relation (parent folder).
        /// </summary>
        private readonly IEventFilterCriteria<Automation.ObjectFrame.Meta.RelationId> m_EventFilterCriteriaRelationIdPlusPlc =
            new EventFilterCriteria<Automation.ObjectFrame.Meta.RelationId>(EventObjectProperty.RelationId, FolderElementData.AggregatingFolder);

        /// <summary>
        /// Executes a predicate test of the event filter without any knowledge of the event type.
        /// </summary>
        /// <param name="eventFilterContext">The filter context used to filter the event args.</param>
        /// <param name="eventArgs">The event args that needs to be checked.</param>
        /// <returns>True, if the filter predicates matches. False, otherwise.</returns>
        protected override bool FilterPredicate(IEventFilterContext eventFilterContext,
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

            // This is a cheap pre-check before CheckForMatches. Only events with a valid causing
            // object whose raw object is a folder type pass.
            return eventArgs.CausingObject.HasValidCausingObject &&
                   eventArgs.ChangedRawObject.GetObjectType().Id == FolderData.TypeId;
        }

        /// <summary>
        /// Checks if the event arguments contain changes related to F-Folders that have been renamed.
        /// </summary>
        /// <param name="eventFilterContext">The filter context used to filter the event args.</param>
        /// <param name="eventArgs">The event args that needs to be checked.</param>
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

            // If the raw object cannot be wrapped as IFolder, the filter does not match. The &&
            // order ensures folder is never read when creation failed.
            var objectCreationSucceeded =
                eventFilterContext.FailsafeObjectFactory.TryCreate(eventArgs.ChangedRawObject, out IFolder folder);

            // The folder must belong to an F-CPU of Plus type and lie inside the F program folder.
            // Then either a change of the Name attribute or a change of the aggregating-folder
            // relation counts as a match.
            return (objectCreationSucceeded &&
                    folder.HasCpu &&
                    folder.Cpu is IFCpu &&
                    folder.Cpu.TypeInformation.IsPlus &&
                    folder.IsInsideFolder(FailsafeProgramFolderType.F) &&
                    (eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                         FilterName,
                         FilterRuleType.PositiveMatch,
                         eventArgs,
                         m_EventFilterCriteriaPlusPlc) ||
                     eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                         FilterName,
                         FilterRuleType.PositiveMatch,
                         eventArgs,
                         m_EventFilterCriteriaRelationIdPlusPlc)));
        }
    }
}
