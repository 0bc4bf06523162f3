using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.Initialize
{
   /// <summary>
   /// Iniitializer for shared device attribute on EO's
   /// </summary>
   class SharedDeviceItemInitializer
   {
      /// <summary>
      /// The value 293 is a flag mask; any overlapping bit in the state passed to OnFinalize counts
      /// as import.
      /// </summary>
      const EngineeringSystemStates s_ImportStates = (EngineeringSystemStates)293;

      /// <summary>
      /// On finalize to set default value for the shared access
      /// </summary>
      /// <param name="deviceItem">Device item</param>
      /// <param name="state">Engineering system status</param>
      public void OnFinalize(ISharedDeviceItemInitializeAspect deviceItem, EngineeringSystemStates state)
      {
         // Finalize only initializes when one of the import flags is set; otherwise the item is
         // left for OnSetLogicalContainer to handle.
         if ((state & s_ImportStates) != 0)
         {
            const bool isCreatedDuringImport = true;
            // Passing true skips copying the value from the head submodule, so an imported item
            // always gets its own default.
            InitializeImpl(deviceItem, isCreatedDuringImport);
         }
      }

      /// <summary>
      /// On set logical container to set default value for the shared access
      /// </summary>
      /// <param name="deviceItem">Device item</param>
      public void OnSetLogicalContainer(ISharedDeviceItemInitializeAspect deviceItem)
      {
         const bool isCreatedDuringImport = false;
         // Only this path passes false, letting a newly placed item inherit the head submodule's
         // access value.
         InitializeImpl(deviceItem, isCreatedDuringImport);
      }

      /// <summary>
      /// On exchange post create to set default value for the shared access
      /// </summary>
      /// <param name="deviceItem">Device item</param>
      public void OnExchangePostCreate(ISharedDeviceItemInitializeAspect deviceItem)
      {
         const bool isCreatedDuringImport = true;
         InitializeImpl(deviceItem, isCreatedDuringImport);
      }

      /// <summary>
      /// On set pdev relation to apply changes for pdev relations.
      /// </summary>
      /// <param name="deviceItem">Device item</param>
      public void OnSetPDevRelation(ISharedDeviceItemInitializeAspect deviceItem)
      {
         // Only ports follow the value taken from the PDev relation; modules and submodules are
         // set through InitializeImpl.
         if (!deviceItem.IsPort)
         {
            return;
         }

         if (!deviceItem.HasSharedIOAssignmentAttribute)
         {
            return;
         }

         if (!deviceItem.BelongsToIntegratedSharedCapableIODevice)
         {
            return;
         }

         var instanceAttributeValue = deviceItem.SharedAccessor;
         var pdevAttributeValue = deviceItem.PDevSharedAccessResult;
         // A null PDev result leaves the current value unchanged, and an equal value is not
         // written again, so no change is raised.
         if (pdevAttributeValue is null || pdevAttributeValue.Value == instanceAttributeValue) return;

         deviceItem.SharedAccessor = pdevAttributeValue.Value;
      }

      /// <summary>
      /// Initialize SharedDevice.
      /// </summary>
      /// <param name="deviceItem">Device item</param>
      /// <param name="isCreatedDuringImport">Whether the device item was created during import</param>
      public void InitializeImpl(ISharedDeviceItemInitializeAspect deviceItem, bool isCreatedDuringImport)
      {
         // The guards below leave the attribute untouched for anything that is not a module or
         // submodule of a shared-capable device with the attribute.
         if (deviceItem == null)
         {
            return;
         }

         if (!deviceItem.IsSubmodule
             && !deviceItem.IsModule)
         {
            return;
         }

         if (!deviceItem.HasSharedIOAssignmentAttribute)
         {
            return;
         }

         if (!deviceItem.BelongsToIntegratedSharedCapableIODevice)
         {
            return;
         }

         // attribute is already set or connecting is not allowed
         var sharedDeviceAccessResult = deviceItem.SharedAccessor;
         // Outside of project never carries a connector; a leftover connector id is cleared, and
         // the value is not replaced by the default.
         if (sharedDeviceAccessResult.AssignmentValue == SharedIoAssignment.OutsideOfProject)
         {
            if (sharedDeviceAccessResult.AssignedIODeviceConnectorId != ObjectId.Null)
            {
               deviceItem.SharedAccessor = new SharedAccessResult(SharedIoAssignment.OutsideOfProject, ObjectId.Null);
            }
            return;
         }

         // connected to port with connector (assigned io system)
         if (sharedDeviceAccessResult.AssignedIODeviceConnectorId != ObjectId.Null)
         {
            return;
         }

         // get connector id
         var connectorId = deviceItem.DefaultConnectedIoConnector;
         // Without a default controller connector there is nothing to assign, and the value stays
         // unset.
         if (connectorId == ObjectId.Null)
         {
            return;
         }

         if (!isCreatedDuringImport
             && deviceItem.HeadSubModule != null)
         {
            // A head submodule that is not shared-capable blocks the default entirely, rather than
            // falling back to the PLC value.
            if (!deviceItem.HeadSubModule.BelongsToIntegratedSharedCapableIODevice)
            {
               return;
            }

            //an anstehender Baugruppe auf einem PN-IO-Device, mit dem kein PROFIsafe verbunden ist, prüft
            //beim Initialisieren des ISIOAccess-Wertes den ISIOAccessWert einer darunterliegenden Baugruppe
            //ob es einen Wert, und wenn ja, welcher ist
            deviceItem.SharedAccessor = deviceItem.HeadSubModule.SharedAccessor;
            // The copied value may itself be unset; the return keeps the PLC default from
            // overwriting it.
            return;
         }

         // set pnio attribute
         deviceItem.SharedAccessor = new SharedAccessResult(SharedIoAssignment.Plc, connectorId);
      }
   }
}
