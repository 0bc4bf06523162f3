/*
 * Finds the core objects linked to a shared I-device's virtual module, virtual submodule or
 * virtual slave during a backward consistency search. INavigation.Run filters the request and
 * TryNavigate wraps the source through DomainObjectFactorySID, then dispatches on the wrapper's
 * type. Each Handle method checks shared I-device membership or capability and whether the owning
 * virtual slave is remote or local. A strategy picked by the navigation method name then fills a
 * HashSet, which Run copies into a collection from the source's persistence. Strategies are
 * created fresh per call and share no state, so the only data passed between steps is that set.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;

using AutomationBasics = Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
   internal class SharedIDeviceLinkNavigator : Basics.Basics.DlcBase, INavigation
   {
      /// <summary>
      /// Returns false with coreObjects left null when the source is null, when the mode is not a
      /// backward consistency search, or when no handler accepts the source. A handler that
      /// succeeds but adds nothing still gives true with an empty collection.
      /// </summary>
      bool INavigation.Run(
          string methodName,
          NavigationMode mode,
          ICoreObject source,
          out ICoreObjectCollection coreObjects
      )
      {
         coreObjects = null;

         if (source == null)
         {
            return false;
         }

         if (mode != NavigationMode.BackwardConsistencySearchOnly)
         {
            return false;
         }

         if (TryNavigate(methodName, source, out var result))
         {
            // The collection comes from the source's own persistence. The HashSet has already
            // removed duplicates: two submodules assigned to ARs on the same mastersystem
            // contribute it once.
            coreObjects = source.Persistence.CreateCoreObjectCollection();
            foreach (ICoreObject obj in result)
            {
               coreObjects.Add(obj);
            }

            return true;
         }
         else
         {
            return false;
         }
      }

      private bool TryNavigate(string methodName, ICoreObject source, out ICollection<ICoreObject> result)
      {
         ISet<ICoreObject> objectSet = new HashSet<ICoreObject>();
         // result and objectSet are the same set, so every handler below writes straight into the
         // caller's output.
         result = objectSet;
         IDomainObjectSID domainObject = DomainObjectFactorySID.Create(source);

         // Modules are matched before submodules and submodules before virtual slaves. A domain
         // object of any other type gives false.
         switch (domainObject)
         {
            case IVirtualModuleSID virtualModule:
               return HandleModule(methodName, virtualModule, objectSet);
            case IVirtualSubmoduleSID virtualSubmodule:
               return HandleSubModule(methodName, virtualSubmodule, objectSet);
            case IVirtualSlaveSID virtualSlave:
               return HandleVirtualSlave(methodName, virtualSlave, objectSet);
            default:
               return false;
         }
      }

      private bool HandleModule(string methodName, IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
      {
         // The strategy is created only after this check passes. An unknown method name therefore
         // throws only for objects that belong to a shared I-device.
         if (!virtualModule.BelongsToSharedIDevice)
         {
            return false;
         }
         INavigationStrategy strategy = GetStrategy(methodName);

         // A module's Parent decides between the remote and local cases. A parent of any other
         // kind gives false.
         switch (virtualModule.Parent)
         {
            case IRemoteVirtualSlaveSID _:
               return strategy.HandleRemoteModule(virtualModule, result);

            case ILocalVirtualSlaveSID _:
               return strategy.HandleLocalModule(virtualModule, result);

            default:
               return false;
         }
      }

      private bool HandleSubModule(string methodName, IVirtualSubmoduleSID virtualSubmodule, ISet<ICoreObject> result)
      {
         if (!virtualSubmodule.BelongsToSharedIDevice)
         {
            return false;
         }
         INavigationStrategy strategy = GetStrategy(methodName);

         // For submodules the VirtualSlave property decides remote or local, not Parent.
         switch (virtualSubmodule.VirtualSlave)
         {
            case IRemoteVirtualSlaveSID _:
               return strategy.HandleRemoteSubModule(virtualSubmodule, result);

            case ILocalVirtualSlaveSID _:
               return strategy.HandleLocalSubModule(virtualSubmodule, result);

            default:
               return false;
         }
      }

      private bool HandleVirtualSlave(string methodName, IVirtualSlaveSID virtualSlave, ISet<ICoreObject> result)
      {
         IInterfaceSubmoduleSID submoduleSid = virtualSlave.InterfaceSubmodule;
         // Virtual slaves are checked differently from modules: their interface submodule must
         // exist and be shared I-device capable.
         if (submoduleSid == null || !submoduleSid.IsSharedIDeviceCapable)
         {
            return false;
         }
         INavigationStrategy strategy = GetStrategy(methodName);

         switch (virtualSlave)
         {
            case IRemoteVirtualSlaveSID remote:
               return strategy.HandleRemoteVirtualSlave(remote, result);

            case ILocalVirtualSlaveSID local:
               return strategy.HandleLocalVirtualSlave(local, result);

            default:
               return false;
         }
      }

      /// <summary>
      /// Each call returns a new strategy instance. Any name not listed throws
      /// NotImplementedException, which is not caught and escapes Run.
      /// </summary>
      private static INavigationStrategy GetStrategy(string methodName)
      {
         switch (methodName)
         {
            case "GetDownloadTargetExt":
               return new GetDownloadTargetExtStrategy();
            case "GetOnlineTarget":
               return new GetOnlineTargetStrategy();
            case "GetOnlineHostRemoteExt":
               return new GetOnlineHostRemoteExtStrategy();
            case "GetControllerTargetsExt":
               return new GetControllerTargetExtStrategy();
            case "GetCpuExt":
               return new GetCpuExtStrategy();
            default:
               throw new NotImplementedException();
         }
      }

      /// <summary>
      /// Supplies the default answers. The module and submodule handlers succeed without adding
      /// anything, and the virtual slave handlers do real lookups that no derived strategy
      /// overrides.
      /// </summary>
      private class BaseStrategy : INavigationStrategy
      {
         /// <summary>
         /// Returning true with no objects means a strategy that does not override this case
         /// reports success with an empty result.
         /// </summary>
         public virtual bool HandleLocalModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
         {
            return true;
         }

         public virtual bool HandleRemoteModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
         {
            return true;
         }

         public virtual bool HandleLocalSubModule(IVirtualSubmoduleSID virtualModule, ISet<ICoreObject> result)
         {
            return true;
         }

         public virtual bool HandleRemoteSubModule(IVirtualSubmoduleSID virtualModule, ISet<ICoreObject> result)
         {
            return true;
         }

         /// <summary>
         /// Prefers the interface submodule's controller target and falls back to the interface
         /// submodule's parent. It fails only when the interface submodule or both of these are
         /// missing.
         /// </summary>
         public virtual bool HandleLocalVirtualSlave(ILocalVirtualSlaveSID virtualSlave, ISet<ICoreObject> result)
         {
            IInterfaceSubmoduleSID sid = virtualSlave.InterfaceSubmodule;
            if (sid == null)
            {
               return false;
            }
            IControllerTargetSID controllerTarget = sid.ControllerTarget;
            if (controllerTarget != null)
            {
               result.Add(controllerTarget.CoreObject);
               return true;
            }
            IDomainObjectSID parent = sid.Parent;
            if (parent != null)
            {
               result.Add(parent.CoreObject);
               return true;
            }
            return false;
         }

         /// <summary>
         /// Adds the mastersystem of every capable IO device connector, skipping connectors without
         /// one. It returns true even when nothing was added.
         /// </summary>
         public virtual bool HandleRemoteVirtualSlave(IRemoteVirtualSlaveSID virtualSlave, ISet<ICoreObject> result)
         {
            IInterfaceSubmoduleSID interfaceSubmoduleSID = virtualSlave.InterfaceSubmodule;
            if (interfaceSubmoduleSID == null)
            {
               return false;
            }
            foreach (ICapableIoDeviceConnectorSID connector in interfaceSubmoduleSID.CapableIoDeviceConnectors)
            {
               IMastersystemSID mastersystem = connector.Mastersystem;
               if (mastersystem != null)
               {
                  result.Add(mastersystem.CoreObject);
               }
            }
            return true;
         }

         protected bool AddAssignedMastersystemOrSlave(IVirtualSubmoduleSID submodule, ISet<ICoreObject> objects)
         {
            // A missing AR and an AR without a mastersystem are treated alike, and both fall back
            // to the submodule's own virtual slave.
            var targetObject = submodule.AssignedAr?.Mastersystem?.CoreObject;
            if (targetObject != null)
            {
               objects.Add(targetObject);
            }
            else
            {
               AddVirtualSlave(submodule, objects);
            }

            return true;
         }

         /// <summary>
         /// Only when none of the module's submodules has an assigned AR with a mastersystem does
         /// it fall back to the module's parent. Example: three submodules, two on ARs of
         /// mastersystem M and one unassigned, gives {M}; the unassigned one does not add the
         /// slave.
         /// </summary>
         protected bool AddAssignedMastersystemsOrSlave(IVirtualModuleSID module, ISet<ICoreObject> objects)
         {
            var arObjects = module.VirtualSubmodules
                  .Select(a => a.AssignedAr?.Mastersystem?.CoreObject)
                  .Where(a => a != null)
                  .ToArray();

            if (arObjects.Length != 0)
            {
               objects.UnionWith(arObjects);
            }
            else
            {
               AddVirtualSlave(module, objects);
            }

            return true;
         }

         protected bool AddVirtualSlave(IVirtualModuleSID module, ISet<ICoreObject> objects)
         {
            // A null module short-circuits the whole chain to null, so nothing is added and the
            // result is still true.
            var target = module?.Parent.CoreObject;
            if (target != null)
            {
               objects.Add(target);
            }

            return true;
         }

         /// <summary>
         /// Adds the virtual slave owning the submodule and always reports success.
         /// </summary>
         protected bool AddVirtualSlave(IVirtualSubmoduleSID subModule, ISet<ICoreObject> objects)
         {
            var target = subModule.VirtualSlave.CoreObject;
            if (target != null)
            {
               objects.Add(target);
            }

            return true;
         }
      }

      /// <summary>
      /// Remote modules resolve to their ARs' mastersystems and local modules to their parent.
      /// Submodules keep the base default and succeed empty.
      /// </summary>
      private class GetOnlineTargetStrategy : BaseStrategy
      {
         public override bool HandleRemoteModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
         {
            return AddAssignedMastersystemsOrSlave(virtualModule, result);
         }

         public override bool HandleLocalModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
         {
            return AddVirtualSlave(virtualModule, result);
         }
      }

      /// <summary>
      /// Only remote modules are resolved. Local modules and both kinds of submodule succeed with
      /// an empty result.
      /// </summary>
      private class GetOnlineHostRemoteExtStrategy : BaseStrategy
      {
         public override bool HandleRemoteModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
         {
            return AddAssignedMastersystemsOrSlave(virtualModule, result);
         }
      }

      /// <summary>
      /// Overrides all four module and submodule cases. Remote objects go to AR mastersystems with
      /// a virtual slave fallback, and local objects go straight to their virtual slave.
      /// </summary>
      private class GetCpuExtStrategy : BaseStrategy
      {
         public override bool HandleRemoteModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
         {
            return AddAssignedMastersystemsOrSlave(virtualModule, result);
         }

         public override bool HandleRemoteSubModule(IVirtualSubmoduleSID virtualSubmodule, ISet<ICoreObject> result)
         {
            return AddAssignedMastersystemOrSlave(virtualSubmodule, result);
         }

         public override bool HandleLocalSubModule(IVirtualSubmoduleSID virtualSubmodule, ISet<ICoreObject> result)
         {
            return AddVirtualSlave(virtualSubmodule, result);
         }

         public override bool HandleLocalModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
         {
            return AddVirtualSlave(virtualModule, result);
         }
      }

      /// <summary>
      /// Uses the same overrides as GetCpuExtStrategy, so both method names produce identical
      /// results.
      /// </summary>
      private class GetControllerTargetExtStrategy : BaseStrategy
      {
         public override bool HandleRemoteModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
         {
            return AddAssignedMastersystemsOrSlave(virtualModule, result);
         }

         public override bool HandleRemoteSubModule(IVirtualSubmoduleSID virtualSubmodule, ISet<ICoreObject> result)
         {
            return AddAssignedMastersystemOrSlave(virtualSubmodule, result);
         }

         public override bool HandleLocalSubModule(IVirtualSubmoduleSID virtualSubmodule, ISet<ICoreObject> result)
         {
            return AddVirtualSlave(virtualSubmodule, result);
         }

         public override bool HandleLocalModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result)
         {
            return AddVirtualSlave(virtualModule, result);
         }
      }

      /// <summary>
      /// Download target navigation reuses the controller target behaviour unchanged.
      /// </summary>
      private class GetDownloadTargetExtStrategy : GetControllerTargetExtStrategy
      {
      }

      /// <summary>
      /// Has one method for each pairing of object kind with local or remote slave. Each adds its
      /// findings to result and returns whether navigation succeeded.
      /// </summary>
      private interface INavigationStrategy
      {
         bool HandleLocalModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result);
         bool HandleRemoteModule(IVirtualModuleSID virtualModule, ISet<ICoreObject> result);

         bool HandleLocalSubModule(IVirtualSubmoduleSID virtualModule, ISet<ICoreObject> result);
         bool HandleRemoteSubModule(IVirtualSubmoduleSID virtualModule, ISet<ICoreObject> result);

         bool HandleLocalVirtualSlave(ILocalVirtualSlaveSID virtualSlave, ISet<ICoreObject> result);
         bool HandleRemoteVirtualSlave(IRemoteVirtualSlaveSID virtualSlave, ISet<ICoreObject> result);
      }

      /// <summary>
      /// Builds a new navigator attached to the given working context instead of copying this one.
      /// The class declares no fields of its own to carry over.
      /// </summary>
      public override AutomationBasics.IDlc Clone(AutomationBasics.IWorkingContext workingContext)
      {
         SharedIDeviceLinkNavigator linkNavigator = new SharedIDeviceLinkNavigator();
         ((AutomationBasics.IDlc)linkNavigator).Attach(workingContext);
         return linkNavigator;
      }
   }
}
