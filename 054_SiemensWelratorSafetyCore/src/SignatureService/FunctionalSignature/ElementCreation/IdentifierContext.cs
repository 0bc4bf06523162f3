/*
 * Holds at most one context element per element type, together with the set of logic groups that
 * supplied it, so elements can be pushed and withdrawn as logic groups are entered and left.
 * SetBlock records its elements under LogicGroup.SEmpty, and SetContextFromLogicGroup records them
 * under the given group. ResetFrom withdraws a group, and an element is dropped only once no
 * supplier remains; Reset clears everything.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class IdentifierContext : IIdentifierContextUpdate
    {
        private IDictionary<Type, IContextElement> m_IdentifierDictionary = new Dictionary<Type, IContextElement>();
        private IDictionary<Type, HashSet<LogicGroup>> m_UpdaterDictionary = new Dictionary<Type, HashSet<LogicGroup>>();

        public T GetContextObject<T>()
        {
            // Lookup uses the exact type T, which must equal the ElementType the element was
            // stored under; base or derived types do not match.
            if (!m_IdentifierDictionary.TryGetValue(typeof(T), out var element))
            {
                throw new FunctionalSignatureException( String.Format("The system signature identifier {0} is not valid in this context", typeof(T)));
            }
            return (T)element.ElementObject;
        }

        public bool HasContextObject<T>()
        {
            return m_IdentifierDictionary.ContainsKey(typeof(T));
        }

        public void Reset()
        {
            m_IdentifierDictionary.Clear();
            m_UpdaterDictionary.Clear();
        }

        public void SetBlock(IEnumerable<IContextElement> contextElements)
        {
            foreach (IContextElement element in contextElements)
            {
                if(element == null)
                {
                    // Elements processed before a null entry stay set, with no rollback.
                    throw new ArgumentNullException("contextElements", "contains elements with null value");
                }
                SetElement(element);
            }
        }

        public void SetContextFromLogicGroup(LogicGroup element)
        {
            foreach(KeyValuePair<Type, IContextElement> elementKeyValuePair in element.ContextObjects)
            {
                SetElement(elementKeyValuePair.Value, element);
            }
        }

        public void ResetFrom(LogicGroup element)
        {
            foreach (KeyValuePair<Type, IContextElement> elementKeyValuePair in element.ContextObjects)
            {
                ResetElementFrom(elementKeyValuePair.Key, element);
            }
        }

        private void SetElement(IContextElement element, LogicGroup logicGroup = null)
        {

            // Replacing throws only if the new element is not Overwritable and the existing one is
            // not Equals to it; setting an equal element again is accepted.
            if (m_IdentifierDictionary.TryGetValue(element.ElementType, out var existingElement)
                    && !element.Overwritable
                    && !existingElement.Equals(element))
            {
                throw new FunctionalSignatureException("There is a missmatch, updating the element of type " + element.ElementType.FullName + "!");
            }

            m_IdentifierDictionary[element.ElementType] = element;
            if (!m_UpdaterDictionary.ContainsKey(element.ElementType))
            {
                m_UpdaterDictionary[element.ElementType] = new HashSet<LogicGroup>();
            }
            if (logicGroup != null)
            {
                m_UpdaterDictionary[element.ElementType].Add(logicGroup);
            }
            else
            {
                // Block-level elements are tracked under LogicGroup.SEmpty, so ResetFrom with a
                // real group leaves them in place.
                m_UpdaterDictionary[element.ElementType].Add(LogicGroup.SEmpty);
            }
        }

        private void ResetElementFrom(Type type, LogicGroup element)
        {
            // The indexer throws KeyNotFoundException for a type never set or already cleared by
            // Reset. Removal does not restore earlier values: if group A sets an element and group
            // B replaces it, resetting B leaves B's element in place while A remains a supplier.
            if (m_UpdaterDictionary[type].Remove(element))
            {
                if (m_UpdaterDictionary[type].Count == 0)
                {
                    m_IdentifierDictionary.Remove(type);
                }
            }
        }
    }
}
