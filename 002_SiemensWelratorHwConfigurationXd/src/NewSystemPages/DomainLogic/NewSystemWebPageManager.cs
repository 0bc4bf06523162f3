/*
 * Builds one shared property container for four fixed system web page settings, asking the
 * injected factory for an adapter per name and adding each one it returns. The same container is
 * returned on every call and is disposed with the manager.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    internal class NewSystemWebPageManager : INewSystemWebPageManager, IDisposable
    {
        private INewSystemPagesAdapterFactory m_NewSystemPagesAdapterFactory;
        private readonly ConfigPropertyContainer m_PropertyContainer;
        /// <summary>
        /// Only these names are requested for the container, and in this order.
        /// </summary>
        private readonly List<string> m_SelectedProperties = new List<string>()
        {
            "EnableSystemWebPages",
            "AddressNewSystemPages",
            "OnlineVersionNewSystemPages",
            "DefaultWebApplication"
        };

        public NewSystemWebPageManager(INewSystemPagesAdapterFactory newSystemPagesAdapterFactory)
        {
            m_NewSystemPagesAdapterFactory = newSystemPagesAdapterFactory;
            m_PropertyContainer = new ConfigPropertyContainer();
        }

        public IPropertyContainer GetPropertyContainer()
        {
            // Each call asks the factory again for every name and hands the results to the same
            // container.
            foreach (string propertyName in m_SelectedProperties)
            {
                IPropertyAdapter adapter = m_NewSystemPagesAdapterFactory.CreatePropertyAdapter(propertyName);
                // Names the factory returns null for are skipped, so the container can hold fewer
                // than four adapters.
                if (adapter != null)
                {
                    m_PropertyContainer.TryAddPropertyAdapter(propertyName, adapter);
                }
            }

            return m_PropertyContainer;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_PropertyContainer?.Dispose();
                // Once this is null, both lookups dereference null, so neither may be called after
                // disposal.
                m_NewSystemPagesAdapterFactory = null;
            }
        }

        /// <summary>
        /// Reachable only through the interface; the adapter comes straight from the factory and is
        /// not added to the container.
        /// </summary>
        IPropertyAdapter INewSystemWebPageManager.GetPropertyAdapter(string propertyName)
        {
            return m_NewSystemPagesAdapterFactory.CreatePropertyAdapter(propertyName);
        }
    }
}
