/*
 * Applies a shared-I/O assignment to a submodule, or to the whole containing module when
 * IsModuleHandled is set, and then adjusts diagnostic visibility on the container. Each
 * SetAssignmentOnModule result is combined with &=, so SetAssignment returns false if any target
 * failed, but it still processes every target. AdaptDiagVisibility acts in two cases: a non-head
 * module with at least one submodule, or a head module with nothing at position 0. It calls
 * SetDiagVisibility for Extern, and for Local only when no submodule is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Handler
{
   internal class SubmoduleHandler : DeviceItemHandlerBase, IPISDDeviceItemHandler
   {
      public SubmoduleHandler( ICoreObject sharedObject, Boolean isModuleHandled, Boolean isPropagateActivated ) :
         base( sharedObject, isModuleHandled, isPropagateActivated ) { }

      public virtual Boolean SetAssignment( SharedIoAssignment assignment,
         ObjectId iodeviceConnectorId )
      {
         Boolean success = true;
         if( IsModuleHandled )
         {
            // When the module is handled, the container linked from this submodule is assigned
            // first, then each entry in Submodules.
            ICoreObject submoduleObj = SharedObject.GetLinkedObject( DeviceItemData.Container );
            success &= SetAssignmentOnModule( submoduleObj.GetConfigObject(), assignment, iodeviceConnectorId );

            foreach( ICoreObject sub in Submodules )
            {
               success &= SetAssignmentOnModule( sub.GetConfigObject(), assignment, iodeviceConnectorId );
            }
         }
         else
         {
            success &= SetAssignmentOnModule( SharedObject.GetConfigObject(), assignment, iodeviceConnectorId );
         }

         // This runs whether or not the assignments succeeded, and only after all of them have
         // been made.
         AdaptDiagVisibility( assignment );

         return success;
      }

      private void AdaptDiagVisibility( SharedIoAssignment assignmentValue )
      {
         ICoreObject submodule = SharedObject.GetLinkedObject( DeviceItemData.Container );
         if( submodule == null ) return;
         IEnumerable<ICoreObject> subSubmodules = PnNavigationUtility.GetSubmodules( submodule, false );
         DeviceItemType deviceItemType = DeviceItemType.Get( submodule );
         if( IsDistributedModule( deviceItemType, subSubmodules ) || IsHeadmoduleWithoutHeadsubmodule( deviceItemType, submodule ) )
         {
            Boolean isAssignedExtern = false;
            Boolean haveAssignedSubmodule = HasAssignedSubmodule( submodule, subSubmodules, out isAssignedExtern );
            if( UpdateNecessary( assignmentValue, haveAssignedSubmodule, subSubmodules ) )
            {
               SetDiagVisibility( submodule, assignmentValue );
            }
         }
      }

      private Boolean IsDistributedModule( IDeviceItemType deviceItemType, IEnumerable<ICoreObject> subSubmodules )
      {
         // Head modules are excluded here and checked separately by
         // IsHeadmoduleWithoutHeadsubmodule.
         return deviceItemType.Module && !deviceItemType.Headmodule && subSubmodules.Count() >= 1;
      }

      private Boolean IsHeadmoduleWithoutHeadsubmodule( IDeviceItemType deviceItemType, ICoreObject container )
      {
         // A head module qualifies only when no element sits at position number 0.
         return deviceItemType.Headmodule && container.GetElementByPositionNumber( 0 ) == null;
      }

      private Boolean UpdateNecessary( SharedIoAssignment assignmentValue, Boolean hasAssignedSubmodule, IEnumerable<ICoreObject> subSubmodules )
      {
         // Extern always requires an update, whatever state the submodules are in.
         if( assignmentValue == SharedIoAssignment.Extern )
         {
            return true;
         }
         // Local updates only when submodules exist but none is assigned. For example, three
         // submodules with none assigned gives true, while one assigned gives false. Any other
         // value returns false.
         if( assignmentValue == SharedIoAssignment.Local && !hasAssignedSubmodule && subSubmodules.Count() > 0 )
         {
            return true;
         }

         return false;
      }
   }
}
