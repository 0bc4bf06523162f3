/*
 * Holds the property adapters for one browsable user row in insertion order and exposes them by
 * name through IPropertyContainer. Adapters enter only through Add, and Properties builds a new
 * list of their names on each read.
 */
using Siemens.Automation.Basics.DataBinding;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal class DeviceUserBrowsablePropertyContainer : IDeviceUserBrowsablePropertyContainer, IPropertyContainer
    {
        private readonly List<IPropertyAdapter> m_PropertyAdapters = new List<IPropertyAdapter>();

        #region IDeviceUserBrowsablePropertyContainer
        void IDeviceUserBrowsablePropertyContainer.Add(IPropertyAdapter adapter)
        {
            m_PropertyAdapters.Add(adapter);
        }

        /// <summary>
        /// Subscriptions are accepted and discarded, so this container never raises change events.
        /// </summary>
        event EventHandler IPropertyContainer.ObjectChanged
        {
            add { }
            remove { }
        }

        IList<string> IPropertyContainer.Properties
        {
            get
            { return m_PropertyAdapters.Select(propertyAdapter => propertyAdapter.PropertyName).ToList(); }
        }

        /// <summary>
        /// Returns the first adapter with exactly that name. An unknown name makes First throw
        /// InvalidOperationException instead of returning null.
        /// </summary>
        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get { return m_PropertyAdapters.First(x => x.PropertyName == name); }
        }

        #endregion IDeviceUserBrowsablePropertyContainer
    }
}
