/*
 * Serves as the base for a composite binding property that acts as one property adapter and, at
 * the same time, as a container of named sub-adapters. A derived class supplies the sub-adapters
 * only through GetAdapters, and every container lookup and the adapter value are read from that
 * dictionary on each access. The remaining adapter members return fixed values, and their setters
 * and events do nothing, so changes are carried only by the sub-adapters themselves.
 */
using Siemens.Automation.Basics.DataBinding;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Siemens.Automation.Basics.DataBinding;

    abstract class DynamicCertificateAbstractPropertyContainer : IPropertyContainer, IPropertyAdapter, IServiceProvider
    {
        private readonly string m_PropertyName;

        /// <summary>
        /// The constructor instantiates the property name
        /// </summary>
        /// <param name="propertyName">name of property adapter</param>
        protected DynamicCertificateAbstractPropertyContainer(string propertyName)
        {
            m_PropertyName = propertyName;
        }

        /// <summary>
        /// No services are offered, so every request for a service type gets null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }

        # region IPropertyAdapter members --- those are not dummy implementations, contain needed code

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // Hands out the first sub-adapter itself, not its value, in the dictionary's
                // enumeration order; an empty dictionary gives null.
                return GetAdapters().Values.FirstOrDefault();
            }

            set
            {
                return;
            }
        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            get { return (TypeConverter)null; }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { return (object)null; }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get { return false; }
        }

        bool IPropertyAdapter.Browsable
        {
            get { return true; }
        }

        bool IPropertyAdapter.Enable
        {
            get
            {
                return true;
            }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return m_PropertyName; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get { return (object)null; }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { return null; }
        }

        /// <summary>
        /// Writes are deliberately dropped; values change only through the individual sub-adapters.
        /// </summary>
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
        }

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            // Subscriptions are discarded and the event is never raised, so listeners must attach
            // to the sub-adapters.
            add { }
            remove { }
        }

        #endregion

        #region IPropertyContainer members --- those are not dummy implementations, contain needed code

        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                IDictionary<string, IPropertyAdapter> adapters = this.GetAdapters();
                IPropertyAdapter adapter;
                // Both a null dictionary and an unknown name give null; matching follows the
                // dictionary's own key comparer.
                if (adapters != null && adapters.TryGetValue(name, out adapter))
                    return adapter;

                return null;
            }
        }

        IList<string> IPropertyContainer.Properties
        {
            get
            {
                IDictionary<string, IPropertyAdapter> adapters = this.GetAdapters();
                if (adapters == null)
                {
                    return null;
                }
                // Copies the keys into a new list, so a caller that edits the result cannot change
                // the adapter dictionary; the order is the dictionary's enumeration order.
                var allSubproperties = new List<string>();
                foreach (var adapterName in adapters.Keys)
                {
                    allSubproperties.Add(adapterName);
                }
                return allSubproperties;
            }
        }

        event EventHandler IPropertyContainer.ObjectChanged
        {
            add { }
            remove { }
        }

        #endregion

        /// <summary>
        /// Called again on every indexer, Properties and PropertyValue access, so the result should
        /// reflect the current sub-adapters; null is allowed and is treated as "no sub-properties".
        /// </summary>
        protected abstract IDictionary<string, IPropertyAdapter> GetAdapters();
    }
}
