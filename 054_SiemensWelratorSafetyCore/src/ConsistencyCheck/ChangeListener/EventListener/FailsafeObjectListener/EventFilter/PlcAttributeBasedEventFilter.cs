/*
 * Flags changes on S7ControllerTargetData objects when a listed attribute changes and the CPU,
 * resolved as an IFCpu through the failsafe object factory, currently holds that attribute's
 * trigger value. FilterPredicate admits only events with a valid causing object of exactly that
 * type. CheckForMatches then takes a plain or a traceable path depending on the context's
 * TraceFilterEnabled. Both paths return the same boolean; the traceable one also records every
 * changed link and each non-matching attribute change on the event args, under the context's
 * client identificator and the filter name.
 */
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

    internal class PlcAttributeBasedEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <summary>
        /// Maps attribute names to the uint value that triggers a match and holds one entry.
        /// Example: a change to Failsafe_SafetyHardwareSignatureExpected on an F-CPU whose
        /// SafetyHardwareSignatureExpected reads 0 is relevant, while a reading of 5 is not. The
        /// value compared is read from the CPU object, not from the attribute change.
        /// </summary>
        private readonly IDictionary<string, uint> m_RelevantCpuChangesWithNumericalUIntTriggerValues = new Dictionary<string, uint>
            {
                { "Failsafe_SafetyHardwareSignatureExpected", 0U },
            };

        public PlcAttributeBasedEventFilter(IFailsafeObjectFactory failsafeObjectFactory)
        {
            // A null factory throws at construction, so IsAttributeChangeRelevant can call it
            // without a check.
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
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

            bool returnValue = eventArgs.CausingObject.HasValidCausingObject
                && eventArgs.ChangedRawObject.GetObjectType().Id == S7ControllerTargetData.TypeId;

            return returnValue;
        }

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

            if (eventFilterContext.TraceFilterEnabled)
            {
                return this.CheckForMatchesTraceable(eventFilterContext, eventArgs);
            }
            else
            {
                bool returnValue =
                    eventArgs.ObjectChanges.IsAttributesChanged
                    && eventArgs.ObjectChanges.GetChangedAttributes().Any(t => this.IsAttributeChangeRelevant(eventArgs, t));

                return returnValue;
            }
        }

        private bool CheckForMatchesTraceable(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            // Link changes never produce a match but are all recorded; the cast requires the args
            // to implement IFailsafeCoreObjectChangedEventArgsTraceable.
            if (eventArgs.ObjectChanges.IsLinksChanged)
            {
                ((IFailsafeCoreObjectChangedEventArgsTraceable)eventArgs).SetFilteredRelations(
                    eventFilterContext.EventManagerClientIdentificator,
                    this.FilterName,
                    eventArgs.ObjectChanges.GetChangedLinks());
            }

            if (eventArgs.ObjectChanges.IsAttributesChanged)
            {
                bool hasFilteredAttributeChangeMatch = false;
                IList<Automation.ObjectFrame.Notification.IAttributeChange> notFilteredAttributeChanges =
                    new List<Automation.ObjectFrame.Notification.IAttributeChange>();

                // Unlike the Any in the plain path, this loop visits every attribute so that each
                // one is either counted as relevant or recorded.
                foreach (var attributeChange in eventArgs.ObjectChanges.GetChangedAttributes())
                {
                    if (this.IsAttributeChangeRelevant(eventArgs, attributeChange))
                    {
                        hasFilteredAttributeChangeMatch = true;
                    }
                    else
                    {
                        notFilteredAttributeChanges.Add(attributeChange);
                    }
                }

                ((IFailsafeCoreObjectChangedEventArgsTraceable)eventArgs).SetFilteredAttributes(
                    eventFilterContext.EventManagerClientIdentificator,
                    this.FilterName,
                    notFilteredAttributeChanges);

                return hasFilteredAttributeChangeMatch;
            }

            return false;
        }

        private bool IsAttributeChangeRelevant(IFailsafeCoreObjectChangedEventArgs eventArgs, Automation.ObjectFrame.Notification.IAttributeChange changedAttribute)
        {
            // The name lookup runs first, so the factory is called only for listed attributes; a
            // Create result that is null or not an IFCpu gives false.
            if (this.m_RelevantCpuChangesWithNumericalUIntTriggerValues.TryGetValue(changedAttribute.AttributeName, out uint relevantTriggerValue)
                && this.m_FailsafeObjectFactory.Create<IUnspecificCpu>(eventArgs.ChangedRawObject) is IFCpu fCpu)
            {
                return fCpu.SafetyHardwareSignatureExpected == relevantTriggerValue;
            }

            return false;
        }
    }
}
