/*
 * Base updater for shared-device modules. UpdateAddresses passes the module and rewire mode
 * straight to AddressUtility. UpdateLaddrConstantTags invokes the module's
 * "LAddressUpdateConstantTag" method by name and ignores the assignment argument; it is virtual so
 * the head-module subclass can replace it.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Common
{
   internal class SharedDeviceModuleAddressUpdater : ISharedDeviceAddressUpdater
   {
      public void UpdateAddresses( ICoreObject module, RewireTagsMode rewireTagsMode )
      {
         if( module == null ) throw new ArgumentNullException( nameof( module ) );

         AddressUtility.UpdateAddresses( module, rewireTagsMode );
      }

      public virtual void UpdateLaddrConstantTags( IConfigBase module, SharedIoAssignment assignment )
      {
         if( module == null ) throw new ArgumentNullException( nameof( module ) );

         // The method data is created through the module's own facade and dispatched through its
         // BaseActions, so the named method runs on this module.
         IMethodData methodSetAssignment = module.HwcnBasicsFacade.CreateMethodData();
         methodSetAssignment.Name = "LAddressUpdateConstantTag";
         module.BaseActions.CallMethod( methodSetAssignment );
      }
   }
}
