/*
 * Implements IPnDxUtilityHelper as a thin adapter, so that callers such as the cleaner domain
 * objects depend on an interface rather than on static calls. Almost every member forwards its
 * arguments unchanged to a static PnDxUtility method. IsNewLengthSupported goes through a cached
 * PnDxHelper instance. GetDirectDataExchangeObjects reads the provider interface's links directly.
 * The class keeps no state apart from that lazily created helper.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Attributes;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Exceptions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Model.Services;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.IConfigObjextExtension;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DomainServices;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
   class PnDxUtilityHelper : IPnDxUtilityHelper
   {
      /// <summary>
      /// Null until PnDxHelper is first read; the getter then creates the instance once and reuses
      /// it afterwards.
      /// </summary>
      private IPnDxHelper m_PnDxHelper;

      public IPnDxHelper PnDxHelper
      {
         get
         {
            return m_PnDxHelper ?? (m_PnDxHelper = new PnDxHelper());
         }
      }

      public ICoreObject GetInterfaceSubmodule(ICoreObject virtualSubmodule)
      {
         return PnDxUtility.GetInterfaceSubmodule(virtualSubmodule);
      }

      public bool IsSenderOrReceiverInterfaceSubmodule(ICoreObject interfaceSubmodule, bool isSender)
      {
         return PnDxUtility.IsSenderOrReceiverInterfaceSubmodule(interfaceSubmodule, isSender);
      }

      public ICoreObjectCollection GetDirectDataExchangeObjects(ICoreObject providerInterfaceSubmodule)
      {
         // Returns only the visible DirectDataExchange links of the provider interface. The
         // collection is handed back without disposal, so disposing it falls to the caller, as
         // other code here does with using blocks.
         return providerInterfaceSubmodule.GetLinkedObjects(DeviceItemData.DirectDataExchange, GetLinkedObjectsFlags.OnlyVisible);
      }


      public IList<ICoreObject> GetVirtualDevices(ICoreObject interfaceSubmodule)
      {
         // Always passes false as the second argument, so callers of this interface cannot choose
         // that option.
         return PnDxUtility.GetAllVirtualDevices(interfaceSubmodule, false);
      }

      public IList<ICoreObject> GetVirtualModules(ICoreObject virtualDevice)
      {
         return PnDxUtility.GetVirtualModules(virtualDevice);
      }

      public ICoreObject GetVirtualSubmodule(ICoreObject virtualModule)
      {
         return PnDxUtility.GetVirtualSubmodule(virtualModule);
      }

      public ICoreObject GetVirtualDevice(ICoreObject interfaceSubmodule)
      {
         return PnDxUtility.GetVirtualDevice(interfaceSubmodule);
      }

      /// <summary>
      /// Plural form: returns a collection of partner submodules, unlike the single-object lookup
      /// below.
      /// </summary>
      public ICoreObjectCollection GetPartnersVirtualSubmoduleDDX(ICoreObject virtualSubmoduleDDX)
      {
         return PnDxUtility.GetPartnersVirtualSubmoduleDDX(virtualSubmoduleDDX);
      }

      public ICoreObject GetPartnerVirtualSubmoduleDDx(ICoreObject receiverVirtualSubmodule)
      {
         return PnDxUtility.GetPartnerVirtualSubmoduleDDx(receiverVirtualSubmodule);
      }

      public IList<IConfigObject> GetVirtualSubmodules(ICoreObject ddxLocalVirtualDevice)
      {
         return PnDxUtility.GetVirtualSubmodules(ddxLocalVirtualDevice);
      }

      /// <summary>
      /// The optional flag defaults to false and is passed through unchanged.
      /// </summary>
      public IList<ICoreObject> GetVirtualSubmodulesOfVirtualDevice(ICoreObject virtualDevice, bool withoutDDXSubmodule = false)
      {
         return PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(virtualDevice, withoutDDXSubmodule);
      }

      public ICoreObject GetVirtualDeviceSender(ICoreObject interfaceSubmodule)
      {
         return PnDxUtility.GetVirtualDeviceSender(interfaceSubmodule);
      }

      public ICoreObject GetVirtualDeviceReceiver(ICoreObject interfaceSubmodule)
      {
         return PnDxUtility.GetVirtualDeviceReceiver(interfaceSubmodule);
      }

      public bool IsNewLengthSupported(IConfigBase outputVirtualSubmodule, ICoreObjectCollection linkedPartners, int addressLength)
      {
         // The only member routed through the PnDxHelper instance rather than a static call, so
         // reading it triggers the lazy creation.
         return this.PnDxHelper.IsNewLengthSupported(outputVirtualSubmodule, linkedPartners, addressLength);
      }

      public IList<ICoreObject> GetVirtualDeviceReceivers(ICoreObject interfaceSubmodule)
      {
         return PnDxUtility.GetVirtualDeviceReceivers(interfaceSubmodule);
      }
   }
}
