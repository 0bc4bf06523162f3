namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   using Siemens.Automation.ObjectFrame;
   using Siemens.Automation.ObjectFrame.Meta;
   using Siemens.Welrator.HwConfiguration.Basics.Basics;
   using Siemens.Welrator.HwConfiguration.Model;
   using Siemens.Welrator.HwConfiguration.Model.IsochronousMode;
   using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsoDevice;
   using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
   using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
   using Siemens.Welrator.HwConfiguration.IODeviceModule.Model;
   using Siemens.Welrator.HwConfiguration.Basics.ExtensionMethods;
   using Siemens.Welrator.HwConfiguration.Basics.Meta;
   using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
   using Siemens.Welrator.HwConfiguration.Basics.Utilities;
   using Siemens.Automation.Features;
   using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
   using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
   using Siemens.Automation.Basics;

   /// <summary>
   /// Service class for the project integrated shared device.
   /// </summary>
   internal static class IntegratedSharedIAndIoDeviceService
   {
      /// <summary> The IntegratedSharedIDeviceService should really only compile the host
      /// for which the iop file with certificate data is installed to be able to translate
      /// the GSDML into a Py file.
      /// This service however compiled a lot more for all connected. 
      /// To compare with the old behavior this feature toggle exists.
      /// in case there were incorrect compile errors related to compiling more than 2 plcs.
      /// </summary>
      internal static bool IsCompileMoreThanTwoPlcsFeatureToggleEnabled
      {
         get
         {
            // The toggle is read anew on every access, so its value can change during a session.
            IFeatureSet featureSet = FeatureSet.Current;
            return featureSet.IsEnabled("Hwcn-PnFunctions-ProjectIntegratedSharedDevice-Allow-Compile-Of-More-Than-Two-Connected-Plcs-Toggle");
         }
      }

      /// <summary>
      /// Determines whether the specified submodule is integrated shared i-or io device capable.
      /// </summary>
      /// <param name="interfaceSubmodule">The interface submodule.</param>
      /// <returns>
      ///   <c>true</c> if the specified <paramref name="interfaceSubmodule"/> is integrated shared i-or io device capable; otherwise, <c>false</c>.
      /// </returns>
      public static bool IsIntegratedSharedDeviceCapable(this ICoreObject interfaceSubmodule)
      {
         var sdInfo = GetSharedDeviceInfo(interfaceSubmodule);
         return sdInfo.IsIntegratedSharedIDeviceCapable || sdInfo.IsIntegratedSharedIODeviceCapable;
      }

      /// <summary>
      /// Determines whether the specified submodule is integrated shareable device.
      /// </summary>
      /// <param name="interfaceSubmodule">The interface submodule.</param>
      /// <returns>
      ///   <c>true</c> if the specified <paramref name="interfaceSubmodule"/> is integrated shareable device; otherwise, <c>false</c>.
      /// </returns>
      public static bool IsIntegratedShareableDevice(this ICoreObject interfaceSubmodule)
      {
         var sdInfo = GetSharedDeviceInfo(interfaceSubmodule);
         return sdInfo.IsIntegratedShareableDevice;
      }

      /// <summary>
      /// Determines whether the specified deviceItem belongs to an target that
      /// supports the the project integrated shared i- or io device feature
      /// </summary>
      /// <param name="deviceItem">deviceitem to check</param>
      /// <returns>
      ///   <c>true</c> if the specified <paramref name="deviceItem"/> is integrated shared capable; otherwise, <c>false</c>.
      /// </returns>
      internal static bool BelongsToIntegratedSharedCapableTarget(ICoreObject deviceItem)
      {
         if (deviceItem is null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         // Exclude all head modules. Required for shared device
         // reshaping (from shared device to normal device)
         // because the head module is is in an intermediate state
         // in which the station of the head module cannot be evaluated
         // therefore we exclude basically all head modules.
         if (DeviceItemType.IsHeadmodule(deviceItem))
         {
            return false;
         }

         // Because feature is not allowed anymore the plc and target are the same
         var targets = FindLocalTargets(deviceItem);
         // The first target with the capability attribute set decides; an empty target list gives
         // false.
         foreach(var target in targets)
         {
            // we check for a cpu and allow it to support the feature
            CoreAttributeAccess.GetAttributeFast(target, "PnIoIntegratedSharedDeviceCapable", typeof(IPersistentExpandoData), out bool cpuIsIntegratedSharedIODeviceCapable, false, true);
            if (cpuIsIntegratedSharedIODeviceCapable)
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Determines whether the specified deviceItem belongs to an connector that
      /// is assigned to a station
      /// </summary>
      /// <param name="deviceItem">deviceitem to check</param>
      /// <param name="scope">The scope.</param>
      /// <returns>
      ///   <c>true</c> if the specified <paramref name="deviceItem"/> is integrated shared capable; otherwise, <c>false</c>.
      /// </returns>
      internal static bool IsAssignedToPlc(ICoreObject deviceItem, ICoreObject scope)
      {
         if (deviceItem is null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         var sharedAccessInfo = GetSharedAccessInfo(deviceItem);
         // MicchSet is an allowed config if the submodule is assigned, but the plc assignment does not matter
         // e.g. since only one plc is connected and a shared device does exist.
         // in this case null can be submitted as plc
         return sharedAccessInfo.IsAssignedTo(scope, false);
      }

      /// <summary>
      /// Determines whether the specified deviceItem belongs to an connector that
      /// is assigned to a station
      /// </summary>
      /// <param name="deviceItem">deviceitem to check</param>
      /// <param name="scope">The scope.</param>
      /// <returns>
      ///   <c>true</c> if the specified <paramref name="deviceItem"/> is integrated shared capable; otherwise, <c>false</c>.
      /// </returns>
      public static bool IsAssignedToPlcViaConfigObject(IConfigObject deviceItem, IConfigObject scope)
      {
         if (deviceItem is null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         var sharedAccessInfo = SharedAccessInfo.CreateWithAttributeAccessViaConfigObject(deviceItem);
         // MicchSet is an allowed config if the submodule is assigned, but the plc assignment does not matter
         // e.g. since only one plc is connected and a shared device does exist.
         // in this case null can be submitted as plc
         return sharedAccessInfo.IsAssignedTo(scope?.ConfigObject?.CoreObject, false);
      }

      /// <summary>
      /// Determines whether the specified deviceItem1 belongs to an assigned to same station
      /// </summary>
      internal static bool AreAssignedToSamePlc(ICoreObject deviceItem1, ICoreObject deviceItem2)
      {
         if (deviceItem1 is null || deviceItem2 is null)
         {
            return false;
         }

         var sharedAccessInfo1 = GetSharedAccessInfo(deviceItem1);
         var sharedAccessInfo2 = GetSharedAccessInfo(deviceItem2);
         // The null check on the second connector matters: passing null to IsAssignedTo can match
         // the case where the plc assignment is not relevant, so two items would be reported as
         // sharing a plc when the second has no connector at all.
         return sharedAccessInfo2.AssignedIODeviceConnector is not null && sharedAccessInfo1.IsAssignedTo(sharedAccessInfo2.AssignedIODeviceConnector, false);
      }

      /// <summary>
      /// Determines whether the specified deviceItem and target belong to same device, shared device is considered.
      /// Currently also false is returned if target is not assigned (AR-us) with IDevice to the shared device
      /// or if the submodule is located at the MIcCH_Set and assigned correctly to the CPU. This is used to determined 
      /// if there are constant tag assignments to other submodules that are not part of the shared device.
      /// </summary>
      /// <param name="deviceItem">DeviceItem.</param>
      /// <param name="target">target device.</param>
      /// <returns>
      ///   <c>true</c> if <paramref name="deviceItem"/> and <paramref name="target"/> are on same device; otherwise, <c>false</c>.
      /// </returns>
      public static bool IsOnSameDeviceOrAssignedExternal(ICoreObject deviceItem, ICoreObject target)
      {
         if (deviceItem is null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         if (target is null)
         {
            throw new ArgumentNullException(nameof(target));
         }

         // Only a device mismatch falls through to the shared-assignment checks; an item on the
         // same device as the target always counts as belonging to it, whatever its assignment
         // says.
         if (AreOnSameDevice(target, deviceItem))
         {
            return true;
         }
         else
         {
            var deviceItemSID = DomainObjectFactorySID.Create(deviceItem);
            var sharedAccessInfo = GetSharedAccessInfo(deviceItemSID);
            // With a shared assignment value present, the result is true only when the item is
            // assigned to this target; otherwise control falls through to the final false.
            if (sharedAccessInfo.HasSharedAssignmentValue)
            {
               if (sharedAccessInfo.IsAssignedTo(target, false))
               {
                  return true;
               }
            }
            else
            {
               // an potential shareable device or shareable module that is not
               // part of an shared device. It should allow assignments to all targets.
               if(deviceItemSID is IModuleSID moduleItemSID
                  && moduleItemSID.Submodules.Any())
               {
                  // PNIO instantiates a shareable device when a single submodule is set to nonlocal.
                  // Therefore we do not allow this use-case for the Master, respective we treat it
                  // like any other non-shareable device.
                  if (moduleItemSID.Submodules.All(sm => sm.SharedIoAssignment.Value == AttributeValues.SharedIoAssignment.Nonlocal))
                  {
                     return false;
                  }
               }
               // An item with no shared assignment counts as reachable from every target, except
               // the module case handled above.
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Get shared access info from config object
      /// </summary>
      internal static ISharedAccessInfo GetSharedAccessInfo(IConfigBase deviceItem)
      {
         if (deviceItem is null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         var sid = DomainObjectFactorySID.Create(deviceItem.ConfigObject);
         return new SharedAccessInfo(sid);
      }

      /// <summary>
      /// Get shared access info from deviceitem
      /// </summary>
      internal static ISharedAccessInfo GetSharedAccessInfo(this ICoreObject deviceItem)
      {
         if (deviceItem is null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         var sid = DomainObjectFactorySID.Create(deviceItem);
         return new SharedAccessInfo(sid);
      }

      /// <summary>
      /// Get shared access info from sid
      /// </summary>
      internal static ISharedAccessInfo GetSharedAccessInfo(IDomainObjectSID deviceItem)
      {
         if (deviceItem is null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         return new SharedAccessInfo(deviceItem);
      }

      /// <summary>
      /// get shared device info from device item
      /// </summary>
      internal static ISharedDeviceInfoInternal GetSharedDeviceInfo(ICoreObject deviceItem)
      {
         if (deviceItem is null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         var sid = DomainObjectFactorySID.Create(deviceItem);
         return new SharedDeviceInfo(sid);
      }

      /// <summary>
      /// get shared device info from sid
      /// </summary>
      internal static ISharedDeviceInfoInternal GetSharedDeviceInfo(IDomainObjectSID deviceItem)
      {
         if (deviceItem is null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         return new SharedDeviceInfo(deviceItem);
      }

      /// <summary>
      /// Gets the target for the submodule. If the submodule is at the MicCH_Set
      /// and assigned to plc the target of that is returned.
      /// </summary>
      internal static ICoreObject[] GetAssignedTarget(ICoreObject[] submodules)
      {
         if (submodules is null)
         {
            throw new ArgumentNullException(nameof(submodules));
         }

         // The result always has the same length as submodules, with a null slot for every
         // submodule that has no plc.
         var plcs = new ICoreObject[submodules.Length];

         // Use cache to avoid performance issues
         Dictionary<ICoreObject, ICoreObject> cache = new Dictionary<ICoreObject, ICoreObject>(submodules.Length);

         for (int i = 0; i < submodules.Length; i++)
         {
            var item = submodules[i];
            if (item == null)
            {
               plcs[i] = null;
            }
            else
            {
               var sharedAccessInfo = GetSharedDeviceInfo(item).CreateSharedAccessInfo(item);

               // shareableDevice assigned to something else than a connector will not have a plc assignment
               if (!sharedAccessInfo.IsConnectedAssignment(false))
               {
                  // Output keeps the same index as the input; null entries stand for submodules
                  // that are not assigned to a connector.
                  plcs[i] = null;
               }
               else
               {
                  // Use cache to avoid performance issues.
                  ICoreObject plc;
                  // Several submodules usually share one connector, so the target is resolved once
                  // per connector. A null target is cached too, so a later hit returns null
                  // without searching again.
                  if (!cache.TryGetValue(sharedAccessInfo.AssignedIODeviceConnector, out plc))
                  {
                     plc = FindTargetFromIoDeviceConnector(DomainObjectFactorySID.FromIoDeviceConnector(sharedAccessInfo.AssignedIODeviceConnector));

                     cache.Add(sharedAccessInfo.AssignedIODeviceConnector, plc);
                  }

                  plcs[i] = plc;
               }
            }
         }

         return plcs;
      }

      /// <summary>
      /// Determines whether the specified ioDeviceConnector is connected to the specified plc.
      /// </summary>
      /// <param name="ioDeviceConnector">The io device connector.</param>
      /// <param name="scope">The plc.</param>
      /// <returns>
      ///   <c>true</c> if the specified ioDeviceConnector is connected to the specified plc, otherwise, <c>false</c>
      /// </returns>
      internal static bool IsConnectedTo(this ICoreObject ioDeviceConnector, ICoreObject scope)
      {
         if (ioDeviceConnector == null)
         {
            throw new ArgumentNullException("ioDeviceConnector");
         }

         if (scope == null)
         {
            throw new ArgumentNullException("scope");
         }

         if (IsIODeviceConnector(scope))
         {
            // For a connector scope only identity counts; no master system or station lookup is
            // done.
            return ioDeviceConnector.Id == scope.Id;
         }

         // A master system scope that does not match falls through to the device check below, so
         // it can still match by station.
         if (scope.IsTypeOf(typeof(MastersystemData)) && IsConnectedToMastersystem(ioDeviceConnector, scope))
         {
            return true;
         }

         // Any other scope is reduced to its device, and the connector's station (master system,
         // then master, then device) must be that device.
         ICoreObject device = NavigationUtilities.GetDeviceFromDeviceItem(scope);
         if (device == null)
         {
            return false;
         }

         return IsConnectedToDevice(ioDeviceConnector, device);
      }

      /// <summary>
      /// Determines whether the deviceItem is the Submodule of an device, or the set-link of it.
      /// is based on checking the deviceItem type. Therefore it is really a classification from the perspective of device items.
      /// The local type might not match the sid type if the MicCH modul with set-link is used as ioDeviceConnector.
      /// </summary>
      /// <param name="deviceItem">Device item to check.</param>
      /// <returns>
      ///   <c>true</c> if the specified device item is an 'ioDeviceConnector'; otherwise, <c>false</c>.
      /// </returns>
      internal static bool IsIODeviceConnector(ICoreObject deviceItem)
      {
         if (deviceItem == null)
         {
            throw new ArgumentNullException(nameof(deviceItem));
         }

         if (!deviceItem.IsTypeOf(typeof(DeviceItemBaseData)))
         {
            return false;
         }

         var deviceItemTypes = (AttributeValues.DeviceItemTypes)DeviceItemType.Get(deviceItem).AttributeValue;
         bool isIOConnector = false;

         if (deviceItemTypes.Is(AttributeValues.DeviceItemTypes.IoDevice))
         {
            isIOConnector = true;
         }
         else if (deviceItemTypes.Is(AttributeValues.DeviceItemTypes.Port) && !deviceItemTypes.Is(AttributeValues.DeviceItemTypes.MicchModule))
         {
            isIOConnector = true;
         }

         // Both conditions are needed: an IoDevice or non-MICCH port type is a connector only if
         // IsSlaveType is set, which excludes device-defining connectors such as iDevices.
         return isIOConnector && IsSlaveConnector(deviceItem);
      }


      /// <summary>
      /// Is IO connector of slave type, e.g. not iDevices (this are are device defining)
      /// </summary>
      internal static bool IsSlaveConnector(ICoreObject connector)
      {
         if (connector == null)
         {
            throw new ArgumentNullException(nameof(connector));
         }

         const string isSlaveType = "IsSlaveType";

         var attributeSet = connector.GetAttributeSet(typeof(IPersistentExpandoData)) as IGenericAttributeSet;
         var isSlave = attributeSet?.GetAttribute(isSlaveType);
         // A missing attribute set or missing IsSlaveType attribute counts as not a slave.
         if (isSlave == null || !(bool)isSlave)
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// check core object is IO-Device of the new shareable model = proper subtype of io_device_module.
      /// </summary>
      public static bool IsIoConnectorForSharedModel(ICoreObject ioDevice)
      {
         if (ioDevice == null)
         {
            throw new ArgumentNullException(nameof(ioDevice));
         }
         return ioDevice.IsTypeOf(typeof(IODeviceModuleData));
      }

      /// <summary>
      /// Gets the connectors to which the specified device item is assigned.
      /// An empty list is returned if no connector was assigned.
      /// </summary>
      /// <param name="deviceItem">The device item.</param>
      /// <returns>All connectors to which the device is assigned, depending on the shared device type this is a subset.</returns>
      internal static IList<ICoreObject> GetAssignedConnectors(ICoreObject deviceItem)
      {
         // The null-conditional is redundant for the info object, since GetSharedDeviceInfo throws
         // on null input; the caller always gets a list, never null.
         var assignedConnectors = GetSharedDeviceInfo(deviceItem)?.AssignedIODeviceConnectors;
         if (assignedConnectors != null)
         {
            return assignedConnectors.Select(assignedIODeviceConnector => assignedIODeviceConnector.CoreObject).ToList();
         }
         else
         {
            return new List<ICoreObject>();
         }
      }

      /// <summary>
      /// Determines the assigned connectors to the device item from all assigned connectors.
      /// In our context the advantage of this function is that it updates navigation cache from dataaccess layer.
      /// </summary>
      /// <param name="ioConnectors">The io connectors.</param>
      /// <returns>Connectors that are at the end of an assignment, under the assumption that the actual assignment is already removed during calling this service.</returns>
      internal static IList<ICoreObject> GetAssignedConnectors(List<ICoreObject> ioConnectors)
      {
         //As we call within this function one after the other several functions which are dependent to
         //arbitrary AR relations to ioConnectors, there stay old relations in the cache, leading to errors.
         //So, just now we take those connectors where NC returns non-null-master-system.

         var ioConnectorsWithMasterSystem = new List<ICoreObject>();
         // Only connectors whose master system is still found by navigation are kept, so a
         // connector whose assignment has already been removed drops out here.
         var mastersystems = new List<ICoreObject>(ioConnectors.Count);
         foreach (ICoreObject ioConnector in ioConnectors)
         {
            ICoreObject mastersystem = NavigationUtilities.GetMastersystemFromIODevice(ioConnector);
            if (mastersystem is not null)
            {
               ioConnectorsWithMasterSystem.Add(ioConnector);
               mastersystems.Add(mastersystem);
            }
         }

         List<ICoreObject> assignedConnectors = new List<ICoreObject>(ioConnectorsWithMasterSystem.Count);
         // With exactly one connector that has a master system, that connector is returned without
         // the redundancy filter, so a standby controller's connector is still returned in that
         // case.
         if (ioConnectorsWithMasterSystem.Count == 1)
         {
            //special case, avoids mismatch between ioDeviceConnectors.count and mastersystems.count
            //and history problems in unit test scenario 2.56 (remove connected plc)
            assignedConnectors.Add(ioConnectorsWithMasterSystem.First());
         }
         else
         {
            //Mastersystems and ioDeviceConnectors are in same order
            //We take only those submodules whose own masterSystem belong to an io controller with redundant property not a standby device
            for (int i = 0; i < ioConnectorsWithMasterSystem.Count; i++)
            {
               if (IsIntegratedSharedDeviceUseCaseRelevantMastersystem(mastersystems[i]))
               {
                  assignedConnectors.Add(ioConnectorsWithMasterSystem[i]);
               }
            }
         }

         return assignedConnectors;
      }

      /// <summary>
      /// Determines whether the masterSystem relates to io controller device having redundant property not standby
      /// this controller device is part of the project to be compiled, therefor it is possible to select
      /// this controller in the ISD assignment dialog .
      /// </summary>
      internal static bool IsIntegratedSharedDeviceUseCaseRelevantMastersystem(ICoreObject mastersystem)
      {
         var controller = mastersystem.GetTarget();
         var redundantPrimaryController = HSystemBasics.GetRedundantPrimary(controller);
         // A controller outside a redundant system has no primary and is kept. In a redundant pair
         // only the primary is kept, so the pair is counted once.
         return redundantPrimaryController == null || redundantPrimaryController == controller;
      }

      /// <summary>
      /// return true if ioConnector assigned to an master system
      /// </summary>
      internal static bool IsConnectorAssigned(ICoreObject ioConnector)
      {
         if (ioConnector == null)
         {
            throw new ArgumentNullException("ioConnector");
         }

         return NavigationUtilities.GetMastersystemFromIODevice(ioConnector) != null;
      }

      /// <summary>
      /// Return the assigned default ioConnector of a device. Note that this can also be the shared PN IO terminal. 
      /// In this case null will be returned.
      /// </summary>
      internal static ICoreObject GetAssignedDefaultConnector(ICoreObject interfaceSubmodule)
      {
         var ioConnector = NavigationUtilities.GetIODevice(interfaceSubmodule);
         // A connector that exists but has no master system counts as unassigned and gives null.
         if (ioConnector != null && IsConnectorAssigned(ioConnector))
         {
            return ioConnector;
         }

         return null;
      }

      private static bool IsConnectedToMastersystem(ICoreObject ioDeviceConnector, ICoreObject masterSystem)
      {
         ICoreObject ioDevicesMastersystem = NavigationUtilities.GetMastersystemFromIODevice(ioDeviceConnector);
         if (ioDevicesMastersystem == null)
         {
            return false;
         }

         return ioDevicesMastersystem.Id == masterSystem.Id;
      }

      private static bool IsConnectedToDevice(ICoreObject assignedConnector, ICoreObject device)
      {
         if (device is null)
            return false;

         ICoreObject connectedMasterSystem = NavigationUtilities.GetMastersystemFromIODevice(assignedConnector);
         if (connectedMasterSystem == null)
         {
            return false;
         }

         ICoreObject station = GetStationFromMastersystem(connectedMasterSystem);

         return station != null && station.Id == device.Id;
      }

      /// <summary>
      /// returns the io device connector, the master system of it, the controller of the master system, and then the target of the controller.
      /// usually it should be the cpu/plc. 
      ///  ioDeviceConnector
      ///  masterSystem
      ///  master
      ///  station
      ///  plc
      /// </summary>
      internal static IEnumerable<ICoreObject> GetCommonCompileScopes(ICoreObject ioDeviceConnector)
      {
         // The connector itself always comes first, even when no further scope can be found.
         yield return ioDeviceConnector;

         ICoreObject mastersystem = NavigationUtilities.GetMastersystemFromIODevice(ioDeviceConnector);
         if (mastersystem == null)
         {
            // Without a master system no controller or station can be reached, so only the
            // connector is returned.
            yield break;
         }

         yield return mastersystem;

         ICoreObject master = NavigationUtilities.GetMasterOfMasterSystem(mastersystem);
         if (master is not null)
         {
            yield return master;

            // The master's parent is returned as well as the master system's target below; both
            // can be the same object, so callers may see duplicates.
            ICoreObject target = master.GetParent();
            if (target is not null)
            {
               yield return target;
            }
         }

         ICoreObject controller = mastersystem.GetTarget();
         if (controller != null)
         {
            yield return controller;
         }

         if (master != null)
         {
            ICoreObject device = NavigationUtilities.GetDevice(master);
            // GetDevice can return null here; that value is yielded as is.
            yield return device;
         }
      }

      internal static ICoreObject GetStationFromMastersystem(this ICoreObject masterSystem)
      {
         if (masterSystem == null)
         {
            return null;
         }
         ICoreObject master = NavigationUtilities.GetMasterOfMasterSystem(masterSystem);
         if (master == null)
         {
            return null;
         }
         return NavigationUtilities.GetDevice(master);
      }

      internal static ICoreObject GetAssignedStationFromConnector(ICoreObject ioDeviceConnector)
      {
         return GetStationFromMastersystem(NavigationUtilities.GetMastersystemFromIODevice(ioDeviceConnector));
      }

      internal static ICoreObject GetIODeviceConnectorViaArRelation(ICoreObject deviceItem)
      {
         if (deviceItem is null)
         {
            return null;
         }

         if (!deviceItem.IsTypeOf(typeof(DeviceItemBaseData)))
         {
            return null;
         }

         return deviceItem.GetLinkedObject(DeviceItemBaseData.DeviceItemToAssignedArTwo);
      }

      internal static ICoreObject GetIODeviceConnectorViaLegacyArRelation(ICoreObject deviceItem)
      {
         if (deviceItem is null)
         {
            return null;
         }

         if (!deviceItem.IsTypeOf(typeof(DeviceItemData)))
         {
            return null;
         }

         return deviceItem.GetLinkedObject(DeviceItemData.DeviceItemToAssignedAr);
      }

      /// <summary>
      /// Finds the target (plc) from an io device connector (device item), only intended to be used from IIoDeviceConnector interface on sid
      /// </summary>
      /// <param name="item">io device connector obj to start search from.</param>
      /// <returns> the connected target of ioDeviceConnector</returns>
      internal static ICoreObject FindTargetFromIoDeviceConnector(IIoDeviceConnectorSID item)
      {
         if (item is null)
         {
            return null;
         }

         var ioController = item.Mastersystem?.Master;
         if (ioController is null)
         {
            return null;
         }
         // An explicit controller target is used first; the core object's own target is the
         // fallback.
         var controllerTarget = ioController.ControllerTarget?.CoreObject ?? ioController.CoreObject.GetTarget();
         if (controllerTarget != null)
         {
            // this is the target of the io controller, e.g. CPU
            return controllerTarget;
         }

         // The link navigator is only used when neither target is set; the first target found is
         // taken, or null if there is none.
         return FindTargetsViaLinkNavigator(ioController.CoreObject).FirstOrDefault();   
      }

      /// <summary>
      /// Gets the target (usually an CPU) for a given objec. E.g. Ethernet ports
      /// might be on modules on the same device but also planned at the device
      /// itself. In such a case one would still like to to find the fitting target.
      /// The navigation utilies suport this for publishers and subscribers, but not for all objects.
      /// </summary>
      /// <param name="item">The item.</param>
      /// <returns></returns>
      private static IEnumerable<ICoreObject> FindLocalTargets(ICoreObject item)
      {
         if (item is null)
         {
            return Enumerable.Empty<ICoreObject>();
         }

         ICoreObject target = item.GetTarget();
         if (target != null)
         {
            // For this interface subtype the target is the interface itself, so it is replaced by
            // its CPU so the capability attribute is read from the CPU.
            if (PnIsochronUtilities.GetSubType(target).Equals("PC.CPU.Interface.IE.Plus"))
            {
               target = NavigationUtilities.GetCpu(target);
            }

            return new[] { target };
         }

         // Targets found through links can belong to other devices, so only those on the item's
         // own device are kept.
         return FindTargetsViaLinkNavigator(item).Where(a => AreOnSameDevice(a, item));
      }

      private static bool AreOnSameDevice(ICoreObject item1, ICoreObject item2)
      {
         // Two items whose device cannot be found both give null and are then treated as on the
         // same device.
         return NavigationUtilities.GetDeviceFromDeviceItem(item1) == NavigationUtilities.GetDeviceFromDeviceItem(item2);
      }

      /// <summary>
      /// Finds the communication targets of an element, usually this are read and write publishers
      /// or subscriber, but also domain connectors are counted as targets.
      /// </summary>
      /// <param name="item">Reference object for nav.</param>
      /// <returns> the list of all targets that have a connection to item</returns>
      private static IEnumerable<ICoreObject> FindTargetsViaLinkNavigator(ICoreObject item)
      {
         // Could be expensive since we have to load the plugins in worst case.
         ILinkNavigator linkNavigator = ServiceProviderHelper.AccessService<ILinkNavigator>(item.GetWorkingContext().DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.LinkNavigator.LinkNavigator"));
         return linkNavigator.GetObjects(item, "LinkNavigator", "GetTargetsExt").Cast<ICoreObject>();
      }

      /// <summary>
      /// gets the interface submodule from a headmodule. For some special headmodules
      /// like MICCH headmodule, an linked child deviceitem (e.g. 'MICCH_Set') is resolved
      /// </summary>
      /// <param name="headmodule">outer DeviceItem which contains special subpart needed for PROFINET communication</param>
      /// <param name="metaService">The meta service.</param>
      /// <returns>The interface submodule. Null if no submodule was found or the input deviceItem is not of headmodule subtype.</returns>
      internal static ICoreObject GetInterfaceSubmoduleFromHeadmodule(ICoreObject headmodule, IHwcnMetaService metaService)
      {
         if (headmodule == null)
         {
            return null;
         }

         if (!DeviceItemType.IsHeadmodule(headmodule))
         {
            return null;
         }

         using (ICoreObjectCollection subModulesAndLinkedSubmodules = NavigationUtilities.GetInterfaceSubmodules(headmodule))
         {
            if (subModulesAndLinkedSubmodules == null || subModulesAndLinkedSubmodules.Count == 0)
            {
               return null;
            }

            // A single candidate is returned without checking that it is a PN interface.
            if (subModulesAndLinkedSubmodules.Count == 1)
            {
               return subModulesAndLinkedSubmodules[0];
            }

            foreach (ICoreObject submodule in subModulesAndLinkedSubmodules)
            {
               if (IsPnInterfaceSubmodule(submodule, metaService))
               {
                  return submodule;
               }
            }

            // When there are several candidates and none is recognized as a PN interface, the
            // first one is the fallback.
            return subModulesAndLinkedSubmodules[0];
         }
      }

      /// <summary>
      /// determines if the deviceItem is a Pn interface submodule
      /// </summary>
      /// <param name="deviceItem">The device item to check.</param>
      /// <param name="metaService">The meta service.</param>
      /// <returns> true if it is a interface submodule</returns>
      internal static bool IsPnInterfaceSubmodule(ICoreObject deviceItem, IHwcnMetaService metaService)
      {
         // Each check below is enough on its own. The last one counts any successful read of
         // PnIoOperatingMode, whatever its value.
         if (AttributeUtilities.IsPnInterfaceSubmodule(deviceItem, metaService))
         {
            return true;
         }

         if (Subtype.Get(deviceItem).Profinet)
         {
            return true;
         }

         if (CoreAttributeAccess.GetAttributeFast(deviceItem, "PnIoOperatingMode", typeof(IPersistentExpandoData), out uint pnOperationMode, 0U, true) == CoreAttributeAccess.AccessCode.Success)
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Determines whether the device item is a tagdefiniton and if the tagdefinition belongs to the given device item. It determines this checking the device relation.
      /// </summary>
      /// <param name="constantTag">Constatnt tag to check.</param>
      /// <param name="deviceDefiningItem">The device item of which we want to check whether it is the tags target device.</param>
      /// <returns>
      ///   <c>True</c> if the tag belongs to the device or one of the objects does not exist; otherwise, <c>false</c>.
      /// </returns>
      internal static bool TagBelongsToDevice(ICoreObject constantTag, ICoreObject deviceDefiningItem)
      {
         // A missing tag or device is not treated as a conflict, so the caller does not reject it.
         if (constantTag == null || deviceDefiningItem == null)
         {
            // If one of the object does not exist, return true.
            return true;
         }

         ICoreObject tagTarget = FindCpu(constantTag.GetTarget());
         ICoreObject currentDevice = FindCpu(deviceDefiningItem);

         // GetTarget() returns always null if the object is invalid. So we can't use the ObjectId direct
         // in the condition.
         var tagTargetId = tagTarget?.Id;
         var currentDeviceId = currentDevice?.Id;

         // When both lookups give null the ids are equal, so the tag counts as belonging to the
         // device.
         if (tagTargetId != currentDeviceId)
         {
            return false;
         }

         return true;
      }

      internal static IEnumerable<ICoreObject> GetLinkedObjects(ICoreObject coreObject, RelationId desiredRelationId)
      {
         // The collection is disposed only when enumeration finishes or is abandoned, so callers
         // must enumerate or dispose the sequence.
         using (ICoreObjectCollection items = coreObject?.TryGetLinkedObjects(desiredRelationId))
         {
            if (items != null)
            {
               foreach (ICoreObject item in items)
               {
                  yield return item;
               }
            }
         }
      }

      private static ICoreObject FindCpu(ICoreObject deviceItem)
      {
         // Is it directly a CPU? No item (an unresolved target) gives no CPU.
         if (deviceItem == null || DeviceItemType.IsCpu(deviceItem))
         {
            return deviceItem;
         }

         // if it is a node object, we ned the devicetem
         if (deviceItem.IsTypeOf(NodeData.FullName))
         {
            // A node stands for its device item; an unresolvable node gives no CPU.
            deviceItem = NavigationUtilities.GetDeviceItemFromNode(deviceItem);
            if (deviceItem == null)
            {
               return null;
            }
         }

         if (DeviceItemType.IsDeviceItem(deviceItem))
         {
            // Might be contained directly in the device item
            ICoreObjectCollection deviceItems = deviceItem.TryGetLinkedObjects(DeviceItemBaseData.Controller);
            // The first linked controller is taken; the order among several is whatever the
            // collection returns.
            if (deviceItems != null && deviceItems.Count > 0)
            {
               return deviceItems[0];
            }
         }

         // Otherwise, get the device and from there, the cpu
         return GetLinkedObjects(NavigationUtilities.GetDeviceFromDeviceItem(deviceItem), DeviceItemData.LogicalElements)
            .FirstOrDefault(DeviceItemType.IsCpu);
      }

   }
}
