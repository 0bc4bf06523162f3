/*
 * Pulls comparable keys out of a block interface change event for the criteria evaluators. Each
 * Extract overload switches on the requested property: AttributeName yields each entry's
 * ChangedData, AttributeNameFull yields the (ChangedElement, ChangedData) pair, and any other
 * property yields an empty sequence. The one-type overload returns the bare keys. The two-type
 * overload pairs each key with its change entry, so the traced path can report which entries
 * remain after filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    class EventFilterBlockInterfaceDataExtractor
    {
        public static IEnumerable<T> Extract<T>(EventObjectProperty property, IFailsafeBlockInterfaceChangedEventArgs eventArgs)
        {
            switch (property)
            {
                case EventObjectProperty.AttributeName:
                    // The cast through object succeeds only when IEnumerable<string> converts to
                    // IEnumerable<T>; for AttributeNameFull the element type is Tuple<string,
                    // string>. A mismatching T throws InvalidCastException.
                    return (IEnumerable<T>)(object)GetAttributeName(eventArgs);

                case EventObjectProperty.AttributeNameFull:
                    return (IEnumerable<T>)(object)GetAttributeNameFull(eventArgs);

                // Unsupported properties produce no values, which the evaluators turn into a
                // non-match.
                default:
                    return Enumerable.Empty<T>();
            }
        }

        /// <summary>
        /// T1 must fit the key type in the same way as above, and T2 must fit
        /// IBlockInterfaceChangeInformation.
        /// </summary>
        public static IEnumerable<Tuple<T1, T2>> Extract<T1, T2>(EventObjectProperty property, IFailsafeBlockInterfaceChangedEventArgs eventArgs)
        {
            switch (property)
            {
                case EventObjectProperty.AttributeName:
                    return (IEnumerable<Tuple<T1, T2>>)(object)GetAttributeNames(eventArgs);

                case EventObjectProperty.AttributeNameFull:
                    return (IEnumerable<Tuple<T1, T2>>)(object)GetAttributeNamesFull(eventArgs);

                default:
                    return Enumerable.Empty<Tuple<T1, T2>>();
            }
        }

        private static IEnumerable<String> GetAttributeName(IFailsafeBlockInterfaceChangedEventArgs eventArgs)
        {
            return eventArgs.BlockInterfaceChangedObject.BlockInterfaceChangeInformations.Select(t => t.ChangedData);
        }

        /// <summary>
        /// An entry with ChangedElement "E" and ChangedData "D" yields the pair ("E", "D").
        /// </summary>
        private static IEnumerable<Tuple<string, string>> GetAttributeNameFull(IFailsafeBlockInterfaceChangedEventArgs eventArgs)
        {
            return eventArgs.BlockInterfaceChangedObject.BlockInterfaceChangeInformations.Select(t => new Tuple<string, string>(t.ChangedElement, t.ChangedData));
        }

        private static IEnumerable<Tuple<string, IBlockInterfaceChangeInformation>> GetAttributeNames(IFailsafeBlockInterfaceChangedEventArgs eventArgs)
        {
            return eventArgs.BlockInterfaceChangedObject.BlockInterfaceChangeInformations.Select(t => new Tuple<string, IBlockInterfaceChangeInformation>(t.ChangedData, t));
        }

        /// <summary>
        /// Iterator form of the same pairing. Nothing is read from the event arguments until the
        /// result is enumerated, and each enumeration reads BlockInterfaceChangeInformations again.
        /// </summary>
        private static IEnumerable<Tuple<Tuple<string, string>, IBlockInterfaceChangeInformation>> GetAttributeNamesFull(IFailsafeBlockInterfaceChangedEventArgs eventArgs)
        {
            foreach (var blockInterfaceChangeInformations in eventArgs.BlockInterfaceChangedObject.BlockInterfaceChangeInformations)
            {
                yield return new Tuple<Tuple<string, string>, IBlockInterfaceChangeInformation>(
                    new Tuple<string, string>(blockInterfaceChangeInformations.ChangedElement,
                                              blockInterfaceChangeInformations.ChangedData), blockInterfaceChangeInformations);
            }
        }
    }
}
