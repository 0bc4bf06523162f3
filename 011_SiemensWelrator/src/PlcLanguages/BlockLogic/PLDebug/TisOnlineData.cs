using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Service;

using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Provides the online TIS and force data of a controller as properties
    /// </summary>
    public class TisOnlineData: IPropertyContainerExtender, IPropertyContainerForwarder, IServiceProvider, IBusinessLogicObject
    {
        /// <summary>
        /// The core object is stored as given; null is not rejected here, so any adapter created
        /// later receives whatever was passed.
        /// </summary>
        public TisOnlineData (ICoreObject tisData)
        {
            m_TisOnlineAttributes = tisData;
        }
        /// <summary>
        /// Created on first store only, so an instance that was never asked for a supported
        /// property holds no dictionary.
        /// </summary>
        private Dictionary<string, TisPropertyAdapter> PropertyAdapters
        {
            get
            {
                if (m_PropertyAdapters == null)
                {
                    m_PropertyAdapters = new Dictionary<string, TisPropertyAdapter>();
                }
                return m_PropertyAdapters;
            }
        }


        #region IPropertyContainerExtender Members

        /// <summary>
        /// no change events to be provided
        /// </summary>
        public event EventHandler ObjectChanged
        {
            // Add and remove are empty, so subscribers are silently dropped and never called.
            add { }
            remove { }
        }

        /// <summary>
        /// returns the list of supported properties
        /// </summary>
        public System.Collections.Generic.IList<string> Properties
        {
            get
            {
                // A fresh list is built on each call, so callers may modify it without affecting
                // the supported set.
                System.Collections.Generic.IList<string> retValue = new System.Collections.Generic.List<string>();
                foreach (string property in s_SupportedProperties)
                {
                    retValue.Add(property);
                }
                return retValue;
            }
        }
        #endregion

        #region IPropertyContainerForwarder Members
        /// <summary>
        /// Get a data access interface based on the given name
        /// </summary>
        /// <param name="name">Name of the data item. Supported:
        /// - Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfTIS
        /// - Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfForce
        /// </param>
        /// <returns>a property adapter or null, if not supported/available</returns>
        public IPropertyAdapter this[String name]
        {
            get { return GetAdapter(name); }
        }


        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Only the two property container interfaces are served; every other service type yields
        /// null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyContainerExtender))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyContainerForwarder))
            {
                return this;
            }
            return null;
        }

        #endregion

        #region IBusinessLogicObject Members
        public ICoreObject CoreObject
        {
            // Adapters already cached keep the core object they were created with; replacing it
            // here does not rebuild them.
            get { return m_TisOnlineAttributes; }
            set { m_TisOnlineAttributes = value; }
        }
        #endregion
        /// <summary>
        /// check if the property is supported by the TIS online data
        /// </summary>
        /// <param name="propertyName">property name of the item: (e.g. Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfForce)</param>
        /// <returns>checks if the given property is supported by the retrieved data</returns>
        private bool IsPropertySupported(string propertyName)
        {
            bool result = false;
            foreach (string supportedProperty in s_SupportedProperties)
            {
                // Matching is exact and case sensitive, so a name differing only in case is
                // treated as unsupported.
                if (String.Compare(supportedProperty, propertyName, StringComparison.InvariantCulture) == 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// create the TIS data adapter
        /// </summary>
        /// <param name="propertyName">name of the property, in order to retrieve the corresponding value</param>
        /// <returns>the property adapter or null, if it cannot be created</returns>
        private TisPropertyAdapter CreateAdapter(String propertyName)
        {
            // A constructor never yields null, so in practice every supported name gets an adapter
            // that is cached.
            TisPropertyAdapter adapter = new TisPropertyAdapter(m_TisOnlineAttributes, propertyName);
            if (adapter != null)
            {
                StorePropertyAdapter(propertyName, adapter);
                return adapter;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// get a property adapter for a given property name
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        /// <returns>the data adapter corresponding to the property name, if supported. Or null otherwise</returns>
        private IPropertyAdapter GetAdapter(String propertyName)
        {
            // The supported check comes first so unknown names never create or cache an adapter.
            if (!IsPropertySupported(propertyName))
            {
                return null;
            }
            // Each supported name gets one adapter per instance, reused on later lookups.
            TisPropertyAdapter adapter = GetAdapterFromList(propertyName);
            if (adapter != null)
            {
                return adapter;
            }
            else
            {
                adapter = CreateAdapter(propertyName);
                if (adapter != null)
                {
                    return adapter;
                }
            }
            return null;
        }

        /// <summary>
        /// return adapter depending on property, if found in list
        /// </summary>
        /// <param name="propertyName">name of the property, which is used as key</param>
        private TisPropertyAdapter GetAdapterFromList(String propertyName)
        {
            TisPropertyAdapter adapter = null;
            // Checks the field rather than the property so a lookup does not allocate the
            // dictionary.
            if (m_PropertyAdapters == null)
            {
                return null;
            }
            if (m_PropertyAdapters.TryGetValue(propertyName, out adapter))
            {
                return adapter;
            }
            return null;
        }

        private void StorePropertyAdapter(String propertyName, TisPropertyAdapter adapter)
        {
            // Dictionary.Add throws on a duplicate key, so this must only be reached after a
            // failed lookup for the same name.
            PropertyAdapters.Add(propertyName, adapter);
        }


        /// <summary>
        /// stores all supported TIS data properties
        /// </summary>
        private static string[] s_SupportedProperties = new[]
                                                        {
                                                            "Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfTIS",
                                                            "Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfForce"
                                                        };

        /// <summary>
        /// stores the corresponding TIS data
        /// </summary>
        private ICoreObject m_TisOnlineAttributes;

        private Dictionary<String, TisPropertyAdapter> m_PropertyAdapters;
    }
}
