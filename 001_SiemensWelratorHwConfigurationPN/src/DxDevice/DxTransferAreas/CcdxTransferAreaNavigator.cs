/*
 * Finds the first direct data exchange object on the sending side of a virtual submodule. If the
 * submodule's own interface submodule counts as a sender or receiver by the utility helper's
 * check, that interface's first DX object is taken. Otherwise the TransferredIOData link leads to
 * the provider virtual submodule, and the first DX object of the provider's interface submodule is
 * taken. All lookups go through the injected utility helper.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    internal class CcdxTransferAreaNavigator : ICcdxTransferAreaNavigator
    {
        private readonly IPnDxUtilityHelper m_PnDxUtilityHelper;

        public CcdxTransferAreaNavigator(IPnDxUtilityHelper pnDxUtilityHelper)
        {
            m_PnDxUtilityHelper = pnDxUtilityHelper;
        }

        public ICoreObject GetFirstSenderDirectDataExchange(ICoreObject virtualSubmodule)
        {
            // A null argument throws; a missing provider link or an empty DX list gives null
            // instead.
            if (virtualSubmodule == null)
            {
                throw new ArgumentNullException("virtualSubmodule");
            }

            ICoreObject ddx = null;
            var interfaceSubmodule = GetInterfaceSubmodule(virtualSubmodule);
            if (IsProviderVirtualSubmodule(interfaceSubmodule))
            {
                ddx = GetFirstDirectDataExchangeObject(interfaceSubmodule);
            }
            else
            {
                ddx = GetProviderDirectDataExchangeObject(virtualSubmodule);
            }
            return ddx;
        }

        private ICoreObject GetProviderDirectDataExchangeObject(ICoreObject virtualSubmodule)
        {
            // Without a TransferredIOData link there is no provider, so no DX object is returned
            // either.
            var provider = GetProviderVirtualSubmodule(virtualSubmodule);
            if (provider == null)
            {
                return null;
            }

            var interfaceSubmodule = GetInterfaceSubmodule(provider);
            return GetFirstDirectDataExchangeObject(interfaceSubmodule);
        }

        private ICoreObject GetFirstDirectDataExchangeObject(ICoreObject providerInterfaceSubmodule)
        {
            ICoreObject ddx = null;
            var dxObjects = m_PnDxUtilityHelper.GetDirectDataExchangeObjects(providerInterfaceSubmodule);
            // Both a null and an empty list from the helper give null; with several DX objects
            // only the one at index 0 is returned.
            if (dxObjects != null && dxObjects.Count > 0)
            {
                ddx = dxObjects[0];
            }
            return ddx;
        }

        private bool IsProviderVirtualSubmodule(ICoreObject interfaceSubmodule)
        {
            return m_PnDxUtilityHelper.IsSenderOrReceiverInterfaceSubmodule(interfaceSubmodule, true);
        }

        private ICoreObject GetInterfaceSubmodule(ICoreObject virtualSubmodule)
        {
            return m_PnDxUtilityHelper.GetInterfaceSubmodule(virtualSubmodule);
        }

        private ICoreObject GetProviderVirtualSubmodule(ICoreObject virtualSubmodule)
        {
            // Callers pass the non-null submodule already checked by
            // GetFirstSenderDirectDataExchange.
            return virtualSubmodule.GetLinkedObject(Model.DeviceItemData.TransferredIOData);
        }
    }
}
