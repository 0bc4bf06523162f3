/*
 * Represents a named group in a functional signature tree whose children are operations or nested
 * groups, serialized as XML and walked by expectation visitors. Each group also keeps its own map
 * from a type to a context element, which is filled through SetElement and read through
 * GetContextObject. Equality, hashing and cloning cover the name, the group type and the children
 * but not this map, so a clone starts with an empty map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.Flx.Metadata;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    [XmlRoot(nameof(LogicGroup))]
    public class LogicGroup : GroupChild, IExpectationVisitable, ICloneable
    {
        /// <summary>
        /// Builds a new instance on every access, so changes to one result never reach another.
        /// </summary>
        [XmlIgnore]
        public static LogicGroup SEmpty => new LogicGroup{ Name = "Empty", GroupFEType = GroupFEType.no };

        public IDictionary<Type, IContextElement> ContextObjects => m_IdentifierDictionary;

        /// <summary>
        /// Throws FunctionalSignatureException when nothing is stored under T, and casts the stored
        /// ElementObject to T, which throws InvalidCastException on a mismatch.
        /// </summary>
        public T GetContextObject<T>()
        {
            if (!m_IdentifierDictionary.TryGetValue(typeof(T), out var contextElement))
            {
                throw new FunctionalSignatureException($"The system signature identifier {typeof(T)} is not valid in this context");
            }
            return (T)contextElement.ElementObject;
        }

        public bool HasContextObject<T>()
        {
            return m_IdentifierDictionary.ContainsKey(typeof(T));
        }

        /// <summary>
        /// The indexer replaces any existing entry for the type; the overwritable flag is only
        /// passed on to the new context element.
        /// </summary>
        public void SetElement(Type elementType, object element, bool overwritable = false)
        {
            m_IdentifierDictionary[elementType] = ContextElement.CreateContextElement(elementType, element, overwritable);
        }

        public void SetElement(Type elementType, object element)
        {
            m_IdentifierDictionary[elementType] = ContextElement.CreateContextElement(elementType, element, false);
        }

        /// <summary>
        /// Searches depth first and returns at the first Operation at any nesting level; an empty
        /// group gives false.
        /// </summary>
        public bool ContainsAnyOperationDeep()
        {
            foreach (var child in Children)
            {
                if (child is Operation)
                {
                    return true;
                }

                if (child is LogicGroup childGroup && childGroup.ContainsAnyOperationDeep())
                {
                    return true;
                }
            }

            return false;
        }

        void IExpectationVisitable.Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
        {
            visitor.Visit(this, data);
        }

        public object Clone()
        {
            return new LogicGroup
            {
                Children = CloneChildren(),
                Name = Name,
                GroupFEType = GroupFEType
            };
        }

        /// <summary>
        /// Children that do not implement ICloneable are added as the same references, so both
        /// trees share them.
        /// </summary>
        private List<GroupChild> CloneChildren()
        {
            var clonedGroups = new List<GroupChild>();
            foreach (var child in Children)
            {
                if (child is ICloneable cloneable)
                {
                    clonedGroups.Add((GroupChild) cloneable.Clone());
                }
                else
                {
                    clonedGroups.Add(child);
                }
            }
            return clonedGroups;
        }

        /// <summary>
        /// Name must not be null here. Child hashes are combined by XOR, so their order does not
        /// matter: hashes 1 and 2 give 0^463 = 463, then 463^926 = 593, in either order.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode() * 523 ^
                   GroupFEType.GetHashCode() * 59 ^
                   Children.Aggregate(0, (i, t) => i ^ t.GetHashCode() * 463);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LogicGroup other))
            {
                return false;
            }

            return other.Name == Name && other.GroupFEType == GroupFEType && ChildrenEquals(other);
        }

        private bool ChildrenEquals(LogicGroup other)
        {
            if (Children.Count != other.Children.Count)
            {
                return false;
            }

            for (int i = 0; i < Children.Count; i++)
            {
                if (!other.Children[i].Equals(Children[i]))
                {
                    return false;
                }
            }

            return true;
        }

        private IDictionary<Type, IContextElement> m_IdentifierDictionary = new Dictionary<Type, IContextElement>();

        public LogicGroup()
        {
            Children = new List<GroupChild>();
            GroupFEType = GroupFEType.invariant;
        }

        /// <summary>
        /// Each child is written directly under the group as a LogicGroup or Operation element, and
        /// that element name picks the type when reading.
        /// </summary>
        [XmlElement(nameof(LogicGroup), Type = typeof(LogicGroup))]
        [XmlElement(nameof(Operation), Type = typeof(Operation))]
        public List<GroupChild> Children { get; set; }

        /// <summary>
        /// List.Remove uses Equals, so it removes the first structurally equal child, which need
        /// not be this same instance.
        /// </summary>
        public void RemoveChild(GroupChild child)
        {
            Children.Remove(child);
        }

        [XmlAttribute]
        public string Name { get; set; }

        [DefaultValue(GroupFEType.invariant)]
        [XmlAttribute]
        public GroupFEType GroupFEType { get; set; }
    }
}
