/*
 * Implements two L-address navigation interfaces by delegating every call to a navigator built by
 * the injected factory. The navigator is created from the first item seen and cached in
 * m_LAddressNavigator. Later calls reuse it whatever item they pass, except
 * RequiresSharedNavigation, which always rebuilds it from its own item. That rebuilt navigator
 * then replaces the cache for all following calls. Methods of the second interface cast the
 * navigator, so it must implement that interface too.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding.DataBindingEntities;
using Siemens.Automation.Basics.DataBinding.DataBindingEntities.DataConsistencyPoint;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Navigation;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.LAddressNavigation;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.Hwcn;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal class SharedIDeviceLAddressNavigationDlc : ISharedIDeviceLAddressNavigation, ISharedIAndIoDeviceLAddressNavigation
    {
        /// <summary>
        /// Not readonly because GetLAddressNavigator replaces it on forced re-creation.
        /// </summary>
        private ISharedIDeviceLAddressNavigation m_LAddressNavigator;
        private readonly IIDeviceLAddressNavigationFactory m_Factory;

        public SharedIDeviceLAddressNavigationDlc(IIDeviceLAddressNavigationFactory factory)
        {
            m_Factory = factory;
        }

        IEnumerable<ICoreObject> ISharedIDeviceLAddressNavigation.FindAllExternalPDevAddressManagers(ICoreObject pDevItem)
        {
            return GetLAddressNavigator(pDevItem).FindAllExternalPDevAddressManagers(pDevItem);
        }

        ICoreObject ISharedIAndIoDeviceLAddressNavigation.FindNoScopeAddressManager(ICoreObject startItem, bool pDevNavigation)
        {
            // Uses the cached navigator, which may have been built for a different item than
            // startItem.
            return ((ISharedIAndIoDeviceLAddressNavigation)GetLAddressNavigator(startItem)).FindNoScopeAddressManager(startItem, pDevNavigation);
        }
        
        ICoreObject ISharedIAndIoDeviceLAddressNavigation.FindOwnAddressManager(ICoreObject startItem, ICoreObject scope, bool pDevNavigation)
        {
            return ((ISharedIAndIoDeviceLAddressNavigation)GetLAddressNavigator(startItem)).FindOwnAddressManager(startItem, scope, pDevNavigation);
        }

        IEnumerable<ICoreObject> ISharedIAndIoDeviceLAddressNavigation.FindOwnAddressManagers(ICoreObject startItem, ICoreObject scope, bool pDevNavigation)
        {
            return ((ISharedIAndIoDeviceLAddressNavigation)GetLAddressNavigator(startItem)).FindOwnAddressManagers(startItem, scope, pDevNavigation);
        }
        
        bool ISharedIAndIoDeviceLAddressNavigation.IsCommonItem(ICoreObject startItem, bool pDevNavigation)
        {
            return ((ISharedIAndIoDeviceLAddressNavigation)GetLAddressNavigator(startItem)).IsCommonItem(startItem, pDevNavigation);
        }

        bool ISharedIAndIoDeviceLAddressNavigation.RequiresSharedNavigation(ICoreObject item, bool pDevNavigation)
        {
            // Forces a fresh navigator for this item. For example, calling this on item B after
            // earlier calls on item A leaves B's navigator cached for the next calls.
            return ((ISharedIAndIoDeviceLAddressNavigation)GetLAddressNavigator(item, true)).RequiresSharedNavigation(item, pDevNavigation);
        }

        /// <summary>
        /// Builds a navigator when none is cached or when re-creation is forced; otherwise it
        /// returns the cached one and ignores item.
        /// </summary>
        ISharedIDeviceLAddressNavigation GetLAddressNavigator(ICoreObject item, bool forcedRecreation = false)
        {
            if (m_LAddressNavigator == null || forcedRecreation)
            {
                m_LAddressNavigator = m_Factory.CreateLAddressNavigator(item);
            }
            return m_LAddressNavigator;
        }
    }
}
