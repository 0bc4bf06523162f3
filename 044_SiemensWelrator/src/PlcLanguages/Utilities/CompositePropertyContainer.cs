/*
 * Combines several property containers behind one IPropertyContainer: a name lookup asks each
 * inner container in constructor order and returns the first non-null adapter, while the property
 * list joins the names of every inner container. Null entries are skipped throughout. Equality and
 * hashing follow the ordered sequence of inner containers, so two composites built from equal
 * containers in the same order compare equal.
 */
using Siemens.Automation.Basics.DataBinding;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// This container contains multiple other containers.
    /// It returns the first container that may handle a property request.
    /// </summary>
    public class CompositePropertyContainer : IPropertyContainer, IEquatable<CompositePropertyContainer>
    {
        private readonly IPropertyContainer[] m_PropertyContainers;

        public CompositePropertyContainer(params IPropertyContainer[] containers)
        {
            // The array reference is stored as given; with params, calling with no arguments
            // yields an empty array, so lookups return null and the list is empty.
            m_PropertyContainers = containers;
        }

        #region IPropertyContainer
        /// <inheritdoc/>
        public IPropertyAdapter this[string name]
        {
            get
            {
                // If two containers expose the same name, the earlier one in the array wins.
                foreach (var pc in m_PropertyContainers)
                {
                    if (pc != null)
                    {
                        var prop = pc[name];
                        if (prop != null)
                        {
                            return prop;
                        }
                    }
                }

                return null;
            }
        }

        /// <inheritdoc/>
        public IList<string> Properties
        {
            get
            {
                List<string> properties = new List<string>();
                foreach (var pc in m_PropertyContainers)
                {
                    if (pc != null)
                    {
                        // Names shared across containers are kept, so the list may repeat a name
                        // even though the indexer only reaches its first owner.
                        properties.AddRange(pc.Properties);
                    }
                }

                return properties;
            }
        }

        /// <inheritdoc/>
        public event EventHandler ObjectChanged;
        #endregion

        #region IEquatable
        public override bool Equals(object obj)
        {
            return this.Equals(obj as CompositePropertyContainer);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                foreach (var pc in m_PropertyContainers)
                {
                    // Order-sensitive: containers hashing to 1 then 2 give (17*31+1)*31+2 = 16370,
                    // while 2 then 1 give 16400.
                    hash = hash * 31 + (pc != null ? pc.GetHashCode() : 0);
                }
                return hash;
            }
        }
        #endregion

        #region IEquatable<CompositePropertyContainer>
        public bool Equals(CompositePropertyContainer other)
        {
            if (other == null)
            {
                return false;
            }

            if (other.m_PropertyContainers.Length != m_PropertyContainers.Length)
            {
                return false;
            }

            for (int i = 0; i < m_PropertyContainers.Length; i++)
            {
                // object.Equals counts two nulls in the same slot as equal and otherwise uses the
                // inner container's Equals.
                if (!object.Equals(m_PropertyContainers[i], other.m_PropertyContainers[i]))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
