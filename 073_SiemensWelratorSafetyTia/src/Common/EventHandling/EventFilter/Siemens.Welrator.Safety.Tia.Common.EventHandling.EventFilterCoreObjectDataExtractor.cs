/*
 * Pulls comparable keys out of a core object change so that filter criteria can be matched against
 * them. The single-type Extract yields only keys: attribute names, pairs of attribute set name and
 * attribute name, or relation IDs of changed links. The two-type Extract yields the same keys,
 * each paired with the change entry it came from. Both choose the source by EventObjectProperty
 * and return an empty sequence for any other property. The caller's type arguments must fit the
 * chosen source, because the result is cast through object.
 */
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    internal class EventFilterCoreObjectDataExtractor
    {
        private static IEnumerable<Automation.ObjectFrame.Meta.RelationId> GetRelationId(IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            // GetChangedLinks is called right away, while the projection to relation IDs waits
            // until the result is enumerated.
            return eventArgs.ObjectChanges.GetChangedLinks().Select(t => t.Relation.Id);
        }
        private static IEnumerable<string> GetAttributeName(IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            return eventArgs.ObjectChanges.GetChangedAttributes().Select(t => t.AttributeName);
        }

        /// <summary>
        /// This is an iterator, so unlike the Select-based helpers, GetChangedAttributes is not
        /// called until enumeration starts.
        /// </summary>
        private static IEnumerable<Tuple<string, string>> GetAttributeNameFull(IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            foreach(var attributeChange in eventArgs.ObjectChanges.GetChangedAttributes())
            {
                yield return new Tuple<string, string>(attributeChange.AttributeSetInfo.Name, attributeChange.AttributeName);
            }
        }


        public static IEnumerable<T> Extract<T>(EventObjectProperty property, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            switch (property)
            {
                case EventObjectProperty.AttributeName:
                    // Casting through object compiles for any T. At run time it throws
                    // InvalidCastException unless T is string here, Tuple of string and string for
                    // AttributeNameFull, or RelationId for RelationId, or a reference type that
                    // those element types convert to.
                    return (IEnumerable<T>)(object)GetAttributeName(eventArgs);
                case EventObjectProperty.AttributeNameFull:
                    return (IEnumerable<T>)(object)GetAttributeNameFull(eventArgs);
                case EventObjectProperty.RelationId:
                    return (IEnumerable<T>)(object)GetRelationId(eventArgs);

                default:
                    // An unknown property yields nothing, so a criterion for it never matches
                    // rather than throwing.
                    return Enumerable.Empty<T>();
            }
        }

        public static IEnumerable<Tuple<T1, T2>> Extract<T1, T2>(EventObjectProperty property, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            switch (property)
            {
                case EventObjectProperty.AttributeName:
                    // For example, with T1 string and T2 IAttributeChange, a changed attribute
                    // called 'Name' yields ('Name', that change), so a filter can match the name
                    // and still keep the change for trace output.
                    return (IEnumerable<Tuple<T1, T2>>)(object)GetAttributeNames(eventArgs);
                case EventObjectProperty.AttributeNameFull:
                    return (IEnumerable<Tuple<T1, T2>>)(object)GetAttributeNamesFull(eventArgs);
                case EventObjectProperty.RelationId:
                    return (IEnumerable<Tuple<T1, T2>>)(object)GetRelationIds(eventArgs);

                default:
                    return Enumerable.Empty<Tuple<T1, T2>>();
            }
        }

        /// <summary>
        /// Each relation ID is kept together with its link change, so a caller can pass the
        /// matching changes on, for example to SetFilteredRelations.
        /// </summary>
        private static IEnumerable<Tuple<Automation.ObjectFrame.Meta.RelationId, Automation.ObjectFrame.Notification.ILinkChange>> GetRelationIds(IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            return eventArgs.ObjectChanges.GetChangedLinks().Select(t => new Tuple<Automation.ObjectFrame.Meta.RelationId, Automation.ObjectFrame.Notification.ILinkChange>(t.Relation.Id, t));
        }
        
        private static IEnumerable<Tuple<string, Automation.ObjectFrame.Notification.IAttributeChange>> GetAttributeNames(IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            return eventArgs.ObjectChanges.GetChangedAttributes().Select(t => new Tuple<string, Automation.ObjectFrame.Notification.IAttributeChange>(t.AttributeName, t));
        }
        /// <summary>
        /// The key is itself a pair of attribute set name and attribute name, so T1 must be Tuple
        /// of string and string when AttributeNameFull is requested.
        /// </summary>
        private static IEnumerable<Tuple<Tuple<string,string>, Automation.ObjectFrame.Notification.IAttributeChange>> GetAttributeNamesFull(IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            foreach (var attributeChange in eventArgs.ObjectChanges.GetChangedAttributes())
            {
                yield return new Tuple<Tuple<string, string>, Automation.ObjectFrame.Notification.IAttributeChange>(new Tuple<string,string>(attributeChange.AttributeSetInfo.Name, attributeChange.AttributeName), attributeChange);
            }
        }
    }
}
