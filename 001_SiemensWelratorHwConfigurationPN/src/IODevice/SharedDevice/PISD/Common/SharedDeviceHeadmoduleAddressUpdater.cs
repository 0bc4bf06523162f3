/*
 * For a head module, routes the LADDR constant-tag update to a shared-device service chosen by the
 * interface submodule's assignment provider, instead of using the base class's named method call.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Common
{
   internal sealed class SharedDeviceHeadmoduleAddressUpdater : SharedDeviceModuleAddressUpdater
   {
      public override void UpdateLaddrConstantTags( IConfigBase module, SharedIoAssignment assignment )
      {
         if( module == null ) throw new ArgumentNullException( nameof( module ) );

         IConfigBase port = module.GetContainer();
         // The interface submodule is looked up only when the container is a device item;
         // otherwise part stays null and no update is fired.
         IConfigBase part = DeviceItemType.IsDeviceItem( port ) ? port.GetInterfaceSubmodule() : null;
         if( part != null )
         {
            // The provider kind is read as a UInt32 attribute with 0u as the default, then cast to
            // the SharedAssignmentProvider enum.
            SharedAssignmentProvider provider = ( SharedAssignmentProvider )( UInt32 )part.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>( "PnIoSharedAssignmentProvider", new AttributeAccessCode(), 0u );
            // The null-conditional calls mean that a provider with no factory result, or a service
            // with no tag provider, skips the update without an error.
            SharedDeviceServiceAbstractFactory.Create( provider )?.GetUpdateConsantTagProvider()?.FireUpdateConsantTagCommand( module, part, assignment );
         }
      }
   }
}
