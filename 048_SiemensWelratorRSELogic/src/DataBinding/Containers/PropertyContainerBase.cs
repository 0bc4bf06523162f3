/*
 * Holds a set of property adapters keyed by property name and exposes them through
 * IPropertyContainer, folding every adapter's PropertyChanged into one ObjectChanged event on the
 * container. Derived classes register adapters through Add, and the indexer and Properties then
 * read that dictionary. Subscriptions to the adapters are made lazily: the first ObjectChanged
 * handler hooks every adapter registered at that moment, and removing the last handler unhooks
 * them. An adapter added while handlers are attached is not hooked until the handler list empties
 * and fills again.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

#endregion Using Directives

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    /// <summary>
    /// Base class for object containers providing adapters to the container object.
    /// </summary>
    public class PropertyContainerBase : IPropertyContainer, IEquatable<PropertyContainerBase>
    {
        /// <summary>
        /// Keyed by each adapter's PropertyName, so a second adapter with the same name makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        readonly Dictionary<string, IPropertyAdapter> m_Adapters;

        #region IPropertyContainer Members

        event EventHandler m_ObjectChanged;

        protected ICollection<IPropertyAdapter> PropertyAdapters
        {
            get { return m_Adapters.Values; }
        }

        public PropertyContainerBase()
        {
            m_Adapters = new Dictionary<string, IPropertyAdapter>();

        }
        /// <summary>
        /// Gets raised on changing the container object.
        /// </summary>
        public event EventHandler ObjectChanged
        {
            add
            {
                // Tested before adding the handler so the adapters are hooked once, on the change
                // from no handlers to one.
                if (m_ObjectChanged == null)
                {
                    RegisterEvents();
                }
                m_ObjectChanged += value;
            }
            remove
            {
                m_ObjectChanged -= value;
                // Tested after removal so the adapters are unhooked only when the last handler has
                // gone.
                if (m_ObjectChanged == null)
                {
                    UnregisterEvents();
                }
            }
        }


        /// <summary>
        /// Contains all the properties of the container object.
        /// </summary>
        public IList<String> Properties
        {
            get { return GetPropertyNames(); }
        }

        /// <summary>
        /// Gets a specific property of the container object.
        /// </summary>
        public IPropertyAdapter this[string name]
        {
            get
            {
                try
                {
                    // An unregistered name throws KeyNotFoundException here, and the catch turns
                    // that into an assertion call and a null result.
                    return m_Adapters[name];
                }
                catch (Exception)
                {
                    //This should never happen. It's a dev failure
                    RseHelper.Assert( false, "Exception during IPropertyAdapter.get - Name="+ name );
                    return null;
                }
            }
        }

        #endregion

        protected void OnObjectChanged(EventArgs e)
        {
            if (m_ObjectChanged != null)
            {
                m_ObjectChanged(this, e);
            }
        }

        protected void Add(IPropertyAdapter adapter)
        {
            if (adapter == null)
            {
                throw new ArgumentNullException("adapter");
            }
            // The null check comes first so a null adapter gives ArgumentNullException rather than
            // failing on PropertyName.
            m_Adapters.Add(adapter.PropertyName, adapter);
        }

        private IList<String> GetPropertyNames()
        {
            // A new list is built on each call, so callers can change it without touching the
            // dictionary.
            List<String> propertyNames = new List<String>();
            foreach (String objectProperty in m_Adapters.Keys)
            {
                propertyNames.Add(objectProperty);
            }
            return propertyNames;
        }

        private void RegisterEvents()
        {
            foreach (IPropertyAdapter propAdapters in m_Adapters.Values)
            {
                propAdapters.PropertyChanged += new EventHandler<PropertyAdapterUpdateEventArgs>(PropertyAdapterChangedEventhandler);
            }
        }

        private void UnregisterEvents()
        {
            foreach (IPropertyAdapter propAdapters in m_Adapters.Values)
            {
                // A fresh delegate still unsubscribes because delegates to the same method and
                // target compare equal.
                propAdapters.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(PropertyAdapterChangedEventhandler);
            }
        }

        void PropertyAdapterChangedEventhandler(Object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The adapter that raised the event is dropped as sender, while its
            // PropertyAdapterUpdateEventArgs reach subscribers unchanged.
            OnObjectChanged(e);
        }

        #region IEquatable<PropertyContainerBase> Members

        public bool Equals(PropertyContainerBase other)
        {
            if (other == null)
            {
                return false;
            }

            bool equal = true;
            // Equal counts plus every key found in the other mean both hold the same property
            // names, and the adapters themselves are not compared: names {A,B} and {B,A} are
            // equal, {A} and {A,B} are not.
            equal &= (m_Adapters.Count == other.m_Adapters.Count);
            foreach (string prop in m_Adapters.Keys)
            {
                equal &= (other.m_Adapters.ContainsKey(prop));
            }

            return equal;
        }

        #endregion

        public override bool Equals(object obj)
        {
            // A non-null object of another type becomes null through as, so the result is false.
            return (this.Equals(obj as PropertyContainerBase));
        }

        public override int GetHashCode()
        {
            string hashCodeBase = "";
            // Each key is joined with its adapter's ToString text in dictionary enumeration order,
            // and the count is appended last.
            foreach (KeyValuePair<string, IPropertyAdapter> kvp in m_Adapters)
            {
                hashCodeBase += kvp.Key + kvp.Value.ToString();
            }
            hashCodeBase += m_Adapters.Count.ToString();

            return (hashCodeBase.GetHashCode());
        }
    }
}
