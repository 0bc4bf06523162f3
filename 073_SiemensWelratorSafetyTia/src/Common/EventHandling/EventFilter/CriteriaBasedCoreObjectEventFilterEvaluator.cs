/*
 * Decides whether a core object change event satisfies one filter criterion. After rejecting
 * unchanged objects, ApplyFilter either runs a plain Any check over values from
 * EventFilterCoreObjectDataExtractor or, when the failsafe event manager trace setting is active,
 * a traced check. The traced check chooses link changes when the criterion type is RelationId and
 * attribute changes otherwise. It filters them in HasMatches and stores the kept changes on the
 * event arguments, under this client's identification and the filter name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    public class CriteriaBasedCoreObjectEventFilterEvaluator : ICriteriaBasedEventFilterEvaluator<IFailsafeCoreObjectChangedEventArgs>
    {
        /// <summary>
        /// Passed along with the filtered relations or attributes so that the stored trace data is
        /// kept per client.
        /// </summary>
        private readonly EventManagerClientIdentificator m_EventManagerClientIdentificator;
        private IFailsafeDevSettingDispatch FailsafeDevSettingDispatch { get; }

        public CriteriaBasedCoreObjectEventFilterEvaluator(
            EventManagerClientIdentificator eventManagerClientIdentificator,
            IFailsafeDevSettingDispatch failsafeDevSettingDispatch)
        {
            m_EventManagerClientIdentificator = eventManagerClientIdentificator;
            FailsafeDevSettingDispatch = failsafeDevSettingDispatch 
                ?? throw new ArgumentNullException(nameof(failsafeDevSettingDispatch));
        }

        public bool ApplyFilter<T>(string filterName, FilterRuleType filterRuleType,
            IFailsafeCoreObjectChangedEventArgs eventArgs, IEventFilterCriteria<T> eventFilterCriteria)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            if (eventFilterCriteria == null)
            {
                throw new ArgumentNullException(nameof(eventFilterCriteria));
            }

            // Events whose object reports no change never match, for either rule type.
            if (!eventArgs.ObjectChanges.IsChanged)
            {
                return false;
            }

            if (FailsafeDevSettingDispatch.IsDeveloperSettingActive(DevelopmentSettings.TraceFailsafeEventManager))
            {
                return AplyFilterWithTrace(filterName, filterRuleType, eventArgs, eventFilterCriteria);
            }

            // PositiveMatch succeeds when any extracted value matches, and any other rule type
            // when any value fails to match. No extracted values means false.
            return filterRuleType == FilterRuleType.PositiveMatch ?
                       GetObjectData<T>(eventFilterCriteria.Property, eventArgs).Any(element => eventFilterCriteria.HasMatchingFilterEntries(element)) : 
                       GetObjectData<T>(eventFilterCriteria.Property, eventArgs).Any(element => !eventFilterCriteria.HasMatchingFilterEntries(element));
        }

        private IEnumerable<T> GetObjectData<T>(EventObjectProperty property, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            return EventFilterCoreObjectDataExtractor.Extract<T>(property, eventArgs);
        }

        private bool AplyFilterWithTrace<T>(string filterName, FilterRuleType filterRuleType,
            IFailsafeCoreObjectChangedEventArgs eventArgs, IEventFilterCriteria<T> eventFilterCriteria)
        {
            if (!eventArgs.ObjectChanges.IsChanged)
            {
                return false;
            }

            bool hasMatched = false;

            // The generic type decides which change list is traced: RelationId criteria inspect
            // links, and every other type inspects attributes.
            if (typeof(T) == typeof(RelationId))
            {
                // When the chosen kind of change is absent, nothing is extracted or stored and the
                // method returns false.
                if (eventArgs.ObjectChanges.IsLinksChanged)
                {
                    var eventData = GetObjectData<T, ILinkChange>(eventFilterCriteria.Property, eventArgs);

                    // HasMatches both computes the flag and returns the kept link changes. These
                    // are stored through a cast to IFailsafeCoreObjectChangedEventArgsTraceable,
                    // which throws InvalidCastException if the event arguments do not implement
                    // that interface.
                    var filteredEntries = HasMatches(filterRuleType, eventFilterCriteria, eventData, out hasMatched);

                    ((IFailsafeCoreObjectChangedEventArgsTraceable)eventArgs).SetFilteredRelations(m_EventManagerClientIdentificator, filterName, filteredEntries);
                }
            }
            else
            {
                if (eventArgs.ObjectChanges.IsAttributesChanged)
                {
                    var eventData = GetObjectData<T, IAttributeChange>(eventFilterCriteria.Property, eventArgs);
                    // Same flow as the link branch, but the kept attribute changes are stored as
                    // filtered attributes.
                    var filteredEntries = HasMatches(filterRuleType, eventFilterCriteria, eventData, out hasMatched);

                    ((IFailsafeCoreObjectChangedEventArgsTraceable)eventArgs).SetFilteredAttributes(m_EventManagerClientIdentificator, filterName, filteredEntries);
                }
            }
            return hasMatched;
        }

        /// <summary>
        /// PositiveMatch keeps non-matching changes, any other rule type keeps matching ones, and
        /// the flag is true when something was dropped. With a rule other than PositiveMatch, four
        /// attribute changes of which three match keep three, and 3 &lt; 4 gives true.
        /// </summary>
        private IEnumerable<TOut> HasMatches<TIn, TOut>(FilterRuleType filterRuleType,
                                                        IEventFilterCriteria<TIn> eventFilterCriteria,
                                                        IEnumerable<Tuple<TIn, TOut>> eventData,
                                                        out bool hasMatched)
        {
            IEnumerable<TOut> filteredEntries = filterRuleType == FilterRuleType.PositiveMatch ?
                                                    eventData.Where(element => !eventFilterCriteria.HasMatchingFilterEntries(element.Item1)).Select(s => s.Item2) :
                                                    eventData.Where(element => eventFilterCriteria.HasMatchingFilterEntries(element.Item1)).Select(s => s.Item2);
            // The kept sequence is lazy. It is evaluated here for counting and evaluated again
            // wherever the stored entries are enumerated.
            hasMatched = filteredEntries.Count() < eventData.Count();
            
            return filteredEntries;
        }

        private IEnumerable<Tuple<T1, T2>> GetObjectData<T1, T2>(EventObjectProperty property, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            return EventFilterCoreObjectDataExtractor.Extract<T1, T2>(property, eventArgs);
        }
    }
}
