/*
 * Wraps a property container for one core object and exposes through its indexer only the
 * properties for which SharedDeviceUtility supplies an extending adapter, pairing that adapter
 * with the original in an ExtendedPropertyAdapter. The property list, the change event and the
 * state-independent lookup are passed straight to the inner container without this filtering.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
	internal class SharedDisabledPropertyWrapper : IIndexedItemPropertyContainer, IPropertyContainer, IStateIndependentPropertyContainer
	{
		private ICoreObject m_CurrentObject;
        private IPropertyContainer m_PropertyContainer;
        public SharedDisabledPropertyWrapper(ICoreObject currentObject, IPropertyContainer propertyContainer)
        {
            m_CurrentObject = currentObject ?? throw new ArgumentNullException("currentObject");
            m_PropertyContainer = propertyContainer ?? throw new ArgumentNullException("propertyContainer");
        }
        public IPropertyAdapter this[string name]
        {
            get
            {
	            // Null or empty names, unknown properties and properties with no extending adapter
	            // all return null, not an exception.
	            if (string.IsNullOrEmpty(name))
	            {
					return null;
	            }
	            
                IPropertyAdapter pa = m_PropertyContainer[name];
                if (pa == null)
                {
	                return null;
                }

                IPropertyAdapter extendingPropertyAdapter = SharedDeviceUtility.GetExtendingPropertyAdapter(m_CurrentObject, pa, false);
                if (extendingPropertyAdapter == null)
                {
	                return null;
                }

                // Each access builds a new ExtendedPropertyAdapter, so callers get no shared
                // instance.
                return new ExtendedPropertyAdapter(pa, extendingPropertyAdapter);
            }
        }

        public IList<string> Properties => m_PropertyContainer.Properties;

        public event EventHandler ObjectChanged
        {
            add
            {
                m_PropertyContainer.ObjectChanged += value;
            }
            remove
            {
                m_PropertyContainer.ObjectChanged -= value;
            }
        }

        public IPropertyAdapter GetPropertyAdapterStateIndependently(string name)
        {
            IStateIndependentPropertyContainer container = m_PropertyContainer as IStateIndependentPropertyContainer;
            // Returns null when the inner container does not support state-independent access; the
            // result is not wrapped.
            return container?.GetPropertyAdapterStateIndependently(name);
        }
	}
}
