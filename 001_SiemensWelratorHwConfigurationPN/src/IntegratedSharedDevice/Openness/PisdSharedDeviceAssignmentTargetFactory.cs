/*
 * A property adapter factory exposes SharedDeviceAssignmentTarget, a read-write reference to the
 * IO system that the shared object is assigned to. Reading follows the stored integrated access
 * result: the connector id is resolved to a connector, the connector to its controller interface,
 * and that interface's parent is returned. Writing a non-null value compares it with the parent of
 * each assigned connector's controller interface. The first match stores a PLC assignment with
 * that connector's id, while writing null stores an outside-of-project assignment. The adapter is
 * wrapped in HWObjectEomPropertyAdapter and exists only while the shared object belongs to an
 * integrated shared-capable IO device.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Model.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness
{
   using SharedAccessResult = BusinessLogic.Constants.AttributeValues.SharedAccessResult;
   using SharedIoAssignment = BusinessLogic.Constants.AttributeValues.SharedIoAssignment;

   class PisdSharedDeviceAssignmentTargetFactory : BaseEomPropertyAdapterFactory
      , ISharedDeviceEomPropertyFactory
   {
      internal const string SharedDeviceAssignmentTarget = "SharedDeviceAssignmentTarget";

      const int s_PropertyPriority = 4000;

      /// <summary>
      /// Created once per factory and shared by the getter and the setter, to turn ids into objects
      /// and connectors into controller interfaces.
      /// </summary>
      readonly NavigationUtilitiesFacade m_NavigationUtilities;
      readonly IODeviceConnectorUtility m_IODeviceConnectorNavigator;

      IPisdServiceInternal m_PisdService;
      protected IPisdServiceInternal PisdService => m_PisdService ?? (m_PisdService = new ProjectIntegratedSharedDeviceService());

      ISharedDeviceUtility m_SharedDeviceUtility;
      ISharedDeviceUtility SharedDeviceUtility => m_SharedDeviceUtility ?? (m_SharedDeviceUtility = new SharedDeviceUtilityFacade());

      protected virtual ICoreObject SharedObject { get; }

      internal PisdSharedDeviceAssignmentTargetFactory(ICoreObject sharedObject)
      {
         SharedObject = sharedObject ?? throw new ArgumentNullException(nameof(sharedObject));
         m_NavigationUtilities = new NavigationUtilitiesFacade();
         m_IODeviceConnectorNavigator = new IODeviceConnectorUtility();
         // Capability is set once here, while relevance is checked separately on every call.
         SharedDeviceCapable = PisdService.GetSharedAccessInfo(sharedObject).BelongsToIntegratedShareableDevice;
      }

      #region IEomPropertyAdapterFactory Member
      public override IList<string> GetAllPropertyAdapterNames()
      {
         if (IsRelevant())
         {
            return new List<string> { SharedDeviceAssignmentTarget };
         }

         return new List<string>();
      }

      /// <summary>
      /// Gives the same result as the plain name list, worked out separately.
      /// </summary>
      public override IList<string> GetAllPropertyAdapterNamesForPriority()
      {
         if (IsRelevant())
         {
            return new List<string> { SharedDeviceAssignmentTarget };
         }

         return new List<string>();
      }

      public override IPropertyAdapter GetPropertyAdapter(string name)
      {
         if (name != SharedDeviceAssignmentTarget)
         {
            return null;
         }

         if (!IsRelevant())
         {
            return null;
         }

         // A setter is passed here, and the read-only flag comes from the overridable IsReadOnly.
         return new HWObjectEomPropertyAdapter(
            CreatePropertyAdapter(
               SharedObject,
               SharedObject.GetConfigObject(),
               SharedDeviceAssignmentTarget,
               typeof(ICoreObject),
               GetProperty,
               SetProperty,
               IsReadOnly(),
               s_PropertyPriority,
               true
            ) as PriorityProviderPropertyAdapterWrapper);
      }

      public virtual bool IsRelevant()
      {
         return PisdService.GetSharedAccessInfo(SharedObject).BelongsToIntegratedSharedCapableIODevice;
      }
      #endregion

      #region ISharedDeviceEomPropertyFactory Member
      public IPropertyAdapter GetPropertyAdapter()
      {
         return GetPropertyAdapter(SharedDeviceAssignmentTarget);
      }
      #endregion

      protected virtual IEnumerable<ICoreObject> GetAssignedConnectors()
      {
         return PisdService.GetAssignedConnectors(SharedObject.GetConfigObject());
      }

      /// <summary>
      /// False by default, so the property is writable unless a subclass overrides this.
      /// </summary>
      protected virtual bool IsReadOnly()
      {
         return false;
      }

      object GetProperty(PropertyAdapterBase adapter)
      {
         var sharedAccess = SharedDeviceUtility.GetAccessIntegrated(SharedObject);
         // Any result that is not assigned reads as null, including outside of project. Null is
         // also the value that sets outside of project on write.
         if (!sharedAccess.IsAssigned)
            return null;

         ObjectId connectorId = sharedAccess.AssignedIODeviceConnectorId;
         // Each step can come up empty: an id that does not resolve, or a connector without a
         // controller interface, gives null.
         ICoreObject connectorForSharedDevice = m_NavigationUtilities.GetCoreObjectById(SharedObject, connectorId);
         var controllerInterface = connectorForSharedDevice != null ? m_IODeviceConnectorNavigator.GetControllerInterfaceOfIODeviceConnector(connectorForSharedDevice) : null;
         // This parent is the same kind of object the setter compares against, so a value read
         // here can be written back and re-selects a matching connector.
         return controllerInterface?.GetParent();
      }

      void SetProperty(PropertyAdapterBase adapter, object propertyvalue)
      {
         // Set shared result to access outside of project if no io system is set
         if (propertyvalue == null)
         {
            // Null is the only value that moves the shared object outside of the project.
            SetSharedObjectToOutsideOfProject();
            return;
         }

         // Search for connector where set io system is connected to and set the shared device on this connector
         AssignSharedObjectToTarget(propertyvalue as ICoreObject);
      }

      void AssignSharedObjectToTarget(ICoreObject assignmentTarget)
      {
         // Only connectors from the Pisd service are candidates. If none leads to the given
         // target, nothing is written and the stored result stays as it was.
         var connectors = GetAssignedConnectors();
         foreach (var connector in connectors)
         {
            // Connectors without a controller interface are skipped.
            var ioSysteminterface = m_IODeviceConnectorNavigator.GetControllerInterfaceOfIODeviceConnector(connector);
            if (ioSysteminterface != null)
            {
               var ioSystem = ioSysteminterface.GetParent();
               // Equals is called on the target, so the target object's equality decides the
               // match. For example, if connectors A and B both lead to the same IO system, only
               // A's id is stored, because the loop returns at the first match.
               if (assignmentTarget.Equals(ioSystem))
               {
                  // we need here a port connected to our io system
                  // set ioSystem connector id to shared ressource
                  SharedDeviceUtility.SetAccessIntegrated(SharedObject, SharedIoAssignment.Plc, false, true, SharedObject.LoadHwcnBasicsFacadeDlc(), connector.Id);
                  return;
               }
            }
         }
      }

      void SetSharedObjectToOutsideOfProject()
      {
         var attributeValue = SharedDeviceUtility.GetAccessIntegrated(SharedObject);
         // A result that is already outside of project is left untouched, so no write is made.
         if (attributeValue.IsOutsideOfProject)
            return;

         // The previous connector id is passed on rather than cleared, so the new
         // outside-of-project result keeps whatever connector id it had.
         SharedDeviceUtility.SetAccessIntegrated(SharedObject, SharedIoAssignment.OutsideOfProject, false, true, SharedObject.LoadHwcnBasicsFacadeDlc(), attributeValue.AssignedIODeviceConnectorId);
      }
   }
}
