/*
 * Decides whether a block interface change event satisfies one filter criterion. ApplyFilter
 * rejects events that have no Modify entry. It then either runs a plain Any check over values
 * pulled by EventFilterBlockInterfaceDataExtractor or, when the failsafe event manager trace
 * setting is active, a traced check. The traced check pairs each extracted value with its change
 * entry and filters the pairs in HasMatches. It then stores ChangeDescriptionGenerator
 * descriptions of the kept entries on the event arguments, under this client's identification and
 * the filter name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    public class CriteriaBasedBlockInterfaceEventFilterEvaluator: ICriteriaBasedEventFilterEvaluator<IFailsafeBlockInterfaceChangedEventArgs>
    {
        /// <summary>
        /// Identifies this evaluator's client when filtered trace data is written into the event
        /// arguments. Unlike the dispatch, it is not checked for null.
        /// </summary>
        private readonly EventManagerClientIdentificator m_EventManagerClientIdentificator;
        private IFailsafeDevSettingDispatch FailsafeDevSettingDispatch { get; }

        public CriteriaBasedBlockInterfaceEventFilterEvaluator(
            EventManagerClientIdentificator eventManagerClientIdentificator,
            IFailsafeDevSettingDispatch failsafeDevSettingDispatch)
        {
            m_EventManagerClientIdentificator = eventManagerClientIdentificator;
            FailsafeDevSettingDispatch = failsafeDevSettingDispatch ?? throw new ArgumentNullException(nameof(failsafeDevSettingDispatch));
        }

        public bool ApplyFilter<T>(string filterName, FilterRuleType filterRuleType, IFailsafeBlockInterfaceChangedEventArgs eventArgs, IEventFilterCriteria<T> eventFilterCriteria)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            if (eventFilterCriteria == null)
            {
                throw new ArgumentNullException(nameof(eventFilterCriteria));
            }

            // An event made only of non-Modify entries never matches, whatever the rule type. This
            // includes an event with no entries at all, since All returns true on an empty
            // sequence.
            if (eventArgs.BlockInterfaceChangedObject
                         .BlockInterfaceChangeInformations.All(t => t.OperationOfChange != ChangeOperation.Modify))
            {
                return false;
            }

            // The setting only changes how the result is computed. The traced path yields the same
            // flag as the plain check below, because both extractor overloads produce the same
            // keys, but it also stores trace descriptions.
            if (FailsafeDevSettingDispatch.IsDeveloperSettingActive(DevelopmentSettings.TraceFailsafeEventManager))
            {
                return AplyFilterWithTrace(filterName, filterRuleType, eventArgs, eventFilterCriteria);
            }

            // PositiveMatch is true when at least one extracted value matches the criteria. Any
            // other rule type is true when at least one value does not match. An unsupported
            // property yields no values and therefore false.
            return filterRuleType == FilterRuleType.PositiveMatch ? 
                       GetObjectData<T>(eventFilterCriteria.Property, eventArgs).Any(eventFilterCriteria.HasMatchingFilterEntries) : 
                       GetObjectData<T>(eventFilterCriteria.Property, eventArgs).Any(element => !eventFilterCriteria.HasMatchingFilterEntries(element));
        }

        private IEnumerable<T> GetObjectData<T>(EventObjectProperty property, IFailsafeBlockInterfaceChangedEventArgs eventArgs)
        {
            return EventFilterBlockInterfaceDataExtractor.Extract<T>(property, eventArgs);
        }

        /// <summary>
        /// Traced variant of the check. hasMatched comes from HasMatches, and the kept entries are
        /// written to the event arguments before the flag is returned.
        /// </summary>
        private bool AplyFilterWithTrace<T>(string filterName, FilterRuleType filterRuleType, IFailsafeBlockInterfaceChangedEventArgs eventArgs, IEventFilterCriteria<T> eventFilterCriteria)
        {
            bool hasMatched = false;

            var eventData = GetObjectData<T, IBlockInterfaceChangeInformation>(eventFilterCriteria.Property, eventArgs);

            var filteredEntries = HasMatches(filterRuleType, eventFilterCriteria, eventData, out hasMatched);

            // CreateChangeDescriptions is an iterator, so descriptions are only built when the
            // stored sequence is enumerated. Each such enumeration re-runs the filter over the
            // extracted data.
            eventArgs.SetFilteredGenericData(m_EventManagerClientIdentificator, filterName, CreateChangeDescriptions(eventArgs.BlockInterfaceChangedObject, filteredEntries));
            return hasMatched;
        }

        private IEnumerable<IChangeDescription> CreateChangeDescriptions(IBlockInterfaceChangedObject eventArgsChangedObjectEnriched, IEnumerable<IBlockInterfaceChangeInformation> filteredEntries)
        {
            foreach (var entry in filteredEntries)
            {
                yield return ChangeDescriptionGenerator.GetChangeDescription(entry, eventArgsChangedObjectEnriched);
            }
        }

        /// <summary>
        /// PositiveMatch keeps the entries whose key does not match; any other rule type keeps
        /// those that do. The flag is true when the kept set is smaller than the input. With
        /// PositiveMatch, three entries of which one matches keep two, and 2 &lt; 3 gives true;
        /// with no matches all three are kept, and the flag is false. Empty input gives 0 &lt; 0,
        /// which is false.
        /// </summary>
        private IEnumerable<TOut> HasMatches<TIn, TOut>(FilterRuleType filterRuleType,
                                                        IEventFilterCriteria<TIn> eventFilterCriteria,
                                                        IEnumerable<Tuple<TIn, TOut>> eventData,
                                                        out bool hasMatched)
        {
            IEnumerable<TOut> filteredEntries = filterRuleType == FilterRuleType.PositiveMatch ? 
                                                    eventData.Where(element => !eventFilterCriteria.HasMatchingFilterEntries(element.Item1)).Select(s => s.Item2) : 
                                                    eventData.Where(element => eventFilterCriteria.HasMatchingFilterEntries(element.Item1)).Select(s => s.Item2);
            // Count enumerates both sequences, so the criteria are invoked again for every entry
            // each time the lazy filteredEntries is walked.
            hasMatched = filteredEntries.Count() < eventData.Count();

            return filteredEntries;
        }

        private IEnumerable<Tuple<T1, T2>> GetObjectData<T1, T2>(EventObjectProperty property, IFailsafeBlockInterfaceChangedEventArgs eventArgs)
        {
            return EventFilterBlockInterfaceDataExtractor.Extract<T1, T2>(property, eventArgs);
        }
    }
}
