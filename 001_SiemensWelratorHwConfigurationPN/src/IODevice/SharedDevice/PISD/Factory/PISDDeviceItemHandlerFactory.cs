/*
 * Picks the concrete handler class for a shared device item from its flags and type. The order of
 * the checks decides the result: isPdev is tested first, then submodule or sub-submodule, then
 * module. Inside each branch the interface, virtual or head variant is chosen. Every handler
 * receives the same shared object and both flags unchanged.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Handler;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Factory
{
   internal sealed class PISDDeviceItemHandlerFactory : IPISDDeviceItemHandlerFactory
   {
      public IPISDDeviceItemHandler Create( ICoreObject sharedObject, DeviceItemType type, Boolean isPdev, Boolean isModuleHandled,
         Boolean isPropagateActivated )
      {
         if( sharedObject == null ) throw new ArgumentNullException( nameof( sharedObject ) );

         // Because isPdev is tested first, a PDEV item whose type is also a submodule still goes
         // to CreatePdevHandler.
         if( isPdev )
         {
            return CreatePdevHandler( sharedObject, type, isModuleHandled, isPropagateActivated );
         }
         else if( type.Submodule || type.SubSubmodule )
         {
            // A type that has both Submodule and Module set is handled as a submodule, because
            // this branch is tested before the module branch.
            return CreateSubmoduleHandler( sharedObject, type, isModuleHandled, isPropagateActivated );
         }
         else if( type.Module )
         {
            return CreateModuleHandler( sharedObject, type, isModuleHandled, isPropagateActivated );
         }
         // An item that is not PDEV, submodule, sub-submodule or module gets a null result,
         // meaning no handler applies.
         return null;
      }

      private IPISDDeviceItemHandler CreatePdevHandler( ICoreObject sharedObject, IDeviceItemType type, Boolean isModuleHandled,
         Boolean isPropagateActivated )
      {
         if( type.InterfaceSubmodule )
         {
            return new InterfaceSubmoduleHandler( sharedObject, isModuleHandled, isPropagateActivated );
         }
         else
         {
            // Any PDEV item that is not an interface submodule is handled as a port.
            return new PortSubmoduleHandler( sharedObject, isModuleHandled, isPropagateActivated );
         }
      }

      private IPISDDeviceItemHandler CreateSubmoduleHandler( ICoreObject sharedObject, IDeviceItemType type,
         Boolean isModuleHandled, Boolean isPropagateActivated )
      {
         if( type.Virtual )
         {
            return new VirtualSubmoduleHandler( sharedObject, isModuleHandled, isPropagateActivated );
         }
         else
         {
            return new SubmoduleHandler( sharedObject, isModuleHandled, isPropagateActivated );
         }
      }

      private IPISDDeviceItemHandler CreateModuleHandler( ICoreObject sharedObject, IDeviceItemType type,
         Boolean isModuleHandled, Boolean isPropagateActivated )
      {
         if( type.Headmodule )
         {
            return new HeadmoduleHandler( sharedObject, isModuleHandled, isPropagateActivated );
         }
         else
         {
            return new ModuleHandler( sharedObject, isModuleHandled, isPropagateActivated );
         }
      }
   }
}
