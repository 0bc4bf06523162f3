/*
 * Narrows core object change events down to cycle event data objects that belong to a failsafe
 * setup. The relevance step accepts only events with a valid causing object whose changed object
 * has the type id of program cycle, synchronous cycle or cyclic interrupt event data. The match
 * step then requires a valid event handler that the context's classifier places in its domain.
 * When links changed, it also requires an added link to a safety subtype, and it ignores a change
 * that is a rename alone.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    /// <summary>
    /// Der Event Filter filtert auf EventData Instanzen.
    /// </summary>
    public class CycleEventDataEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        /// <summary>
        /// Verwendet um den EventManager zu ermitteln.
        /// </summary>
        private IOBEventSupport m_EventSupport;

        public CycleEventDataEventFilter(IOBEventSupport eventManager)
            : base()
        {
            m_EventSupport = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
        }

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

            // Without a valid causing object the event is never relevant, whatever the changed
            // object's type.
            if (eventArgs.CausingObject.HasValidCausingObject)
            {
                var typeIdOfCreatedData = eventArgs.ChangedRawObject.GetObjectType().Id;
                return typeIdOfCreatedData == ProgramCycleEventData.TypeId
                       || typeIdOfCreatedData == SynchronousCycleEventData.TypeId
                       || typeIdOfCreatedData == CyclicInterruptEventData.TypeId;
            }
            return false;
        }

        protected override bool CheckForMatches(IEventFilterContext eventFilterContext, 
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

            // Both conditions must hold. HasEventHandler runs first, and IsEventDataAddedToFob is
            // skipped when it fails.
            if (HasEventHandler(eventFilterContext, eventArgs.ChangedRawObject) && IsEventDataAddedToFob(eventArgs))
            {
                if (eventArgs.ObjectChanges.IsAttributesChanged)
                {
                    var listOfAttributesChanged = eventArgs.ObjectChanges.GetChangedAttributes().ToList();
                    // A single changed attribute named "Name" is a pure rename and does not match.
                    // One other attribute, or two or more changes even if one of them is "Name",
                    // do match.
                    if (listOfAttributesChanged.Count == 1)
                    {
                        return !listOfAttributesChanged.Any(t => t.AttributeName == "Name");
                    }
                    return true;
                }

                // An event without attribute changes, for example one with only link changes,
                // still counts as a match.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up the handlers registered for the event data object through the event support. It
        /// succeeds if any handler is valid and the context's classifier returns
        /// ClassifierResult.Success for it.
        /// </summary>
        private bool HasEventHandler(IEventFilterContext eventFilterContext, ICoreObject eventDataObject)
        {
            var eventHandlers = m_EventSupport.GetEventHandler(eventDataObject).ToListAndDispose();
            return eventHandlers.Any(t => t.IsValid && eventFilterContext.Classifier.IsInDomain(t) == ClassifierResult.Success);
        }

        private bool IsEventDataAddedToFob(IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            // With link changes, at least one added link must point to a safety subtype object, so
            // a change made only of removed links fails.
            if (eventArgs.ObjectChanges.IsLinksChanged)
            {
                return eventArgs.ObjectChanges.GetChangedLinks()
                    .Where(t => t.IsAdded)
                    .Any(t => t.LinkDestination.IsSafetySubtype());
            }

            // Without link changes, this check passes.
            return true;
        }
    }
}
