/*
 * Extends submodule assignment to the virtual submodule's counterpart. After the base assignment,
 * the handler checks whether the slave's interface submodule hosts a shared I-device. If it does
 * and the slave is remote, the remote assignment is synchronized to local and the partner is
 * assigned, and the method returns. Without a hosting interface, the assignment is also applied to
 * the opposite virtual submodule found through IDeviceUtility.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Handler
{
   internal sealed class VirtualSubmoduleHandler : SubmoduleHandler
   {
      public VirtualSubmoduleHandler( ICoreObject sharedObject, Boolean isModuleHandled, Boolean isPropagateActivated )
         : base( sharedObject, isModuleHandled, isPropagateActivated )
      { }

      public override Boolean SetAssignment( SharedIoAssignment assignment,
         ObjectId iodeviceConnectorId )
      {
         Boolean success = base.SetAssignment( assignment, iodeviceConnectorId );

         IVirtualSubmoduleSID virtualSubmodule = DomainObjectFactorySID.FromVirtualSubmodule( SharedObject );
         // A null virtual submodule skips the shared I-device branch and falls through to the
         // opposite-submodule path.
         IInterfaceSubmoduleSID interfaceSubmodule = virtualSubmodule != null ? virtualSubmodule.VirtualSlave.InterfaceSubmodule : null;
         if( interfaceSubmodule != null && interfaceSubmodule.IsHostingSharedIDevice )
         {
            // A slave that is not remote returns the base result with no further assignment.
            if( (Object)virtualSubmodule.VirtualSlave is IRemoteVirtualSlaveSID )
            {
               SharedIDeviceService.SynchronizeRemoteAssignmentToLocal( virtualSubmodule.ConfigObject );

               IVirtualSubmoduleSID partner = virtualSubmodule.Partner;
               if( partner != null )
               {
                  // The partner's result is not combined into success, unlike the
                  // opposite-submodule call below.
                  SetAssignmentOnModule( partner.ConfigObject, assignment, iodeviceConnectorId );
               }
            }
            return success;
         }

         IConfigBase oppositeVisubModule = IDeviceUtility.GetOppositeVirtualSubmodule( Facade.GetConfigObject( SharedObject ) );
         if( (Object)oppositeVisubModule != null )
         {
            success &= SetAssignmentOnModule( oppositeVisubModule,
               assignment, iodeviceConnectorId );
         }

         return success;
      }
   }
}
