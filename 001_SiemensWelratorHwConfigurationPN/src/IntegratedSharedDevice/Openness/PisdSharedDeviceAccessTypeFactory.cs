/*
 * A property adapter factory exposes the shared object's integrated access type as the integer
 * property SharedDeviceAccessType. Relevance is looked up through the Pisd service on every call,
 * so the name and the adapter appear only for objects that belong to an integrated shared-capable
 * IO device. The adapter comes from the base factory with a getter, no setter and the read-only
 * flag set. It is wrapped in EnumEomPropertyAdapter so callers can learn the enum type name. The
 * getter maps the current access result to one of three integer codes each time it is read.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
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

   class PisdSharedDeviceAccessTypeFactory : BaseEomPropertyAdapterFactory
      , ISharedDeviceEomPropertyFactory
   {
      internal const string SharedDeviceAccessType = "SharedDeviceAccessType";

      const int s_PropertyPriority = 4000;
      /// <summary>
      /// The enum type name handed to the decorator, which reports it to callers; it is not
      /// resolved here.
      /// </summary>
      const string s_EnumName = "Siemens.Engineering.HW.SharedDeviceAccessType";

      IPisdServiceInternal m_PisdService;
      protected IPisdServiceInternal PisdService => m_PisdService ?? (m_PisdService = new ProjectIntegratedSharedDeviceService());
      ISharedDeviceUtility m_SharedDeviceUtility;
      ISharedDeviceUtility SharedDeviceUtility => m_SharedDeviceUtility ?? (m_SharedDeviceUtility = new SharedDeviceUtilityFacade());

      protected virtual ICoreObject SharedObject { get; }

      internal PisdSharedDeviceAccessTypeFactory(ICoreObject sharedObject)
      {
         SharedObject = sharedObject ?? throw new ArgumentNullException(nameof(sharedObject));
         // Capability is fixed at construction, while relevance is read again from the service on
         // every call.
         SharedDeviceCapable = PisdService.GetSharedAccessInfo(sharedObject).BelongsToIntegratedShareableDevice;
      }

      public override IList<string> GetAllPropertyAdapterNames()
      {
         if (IsRelevant())
         {
            return new List<string> { SharedDeviceAccessType };
         }

         return new List<string>();
      }

      public override IList<string> GetAllPropertyAdapterNamesForPriority()
      {
         return GetAllPropertyAdapterNames();
      }

      public override IPropertyAdapter GetPropertyAdapter(string name)
      {
         if (name != SharedDeviceAccessType)
         {
            return null;
         }

         if (!IsRelevant())
         {
            return null;
         }

         // If the base factory returns any other adapter type, the as-cast yields null and the
         // decorator's constructor throws ArgumentNullException.
         return new EnumEomPropertyAdapter(
            CreatePropertyAdapter(
               SharedObject,
               SharedObject.GetConfigObject(),
               SharedDeviceAccessType,
               typeof(int),
               GetProperty,
               null,
               true,
               s_PropertyPriority,
               true
            ) as PriorityProviderPropertyAdapterWrapper,
            s_EnumName);
      }

      public virtual bool IsRelevant()
      {
         // Evaluated on each call, so a change in the device's shared access info shows up in the
         // next name list or adapter request.
         return PisdService.GetSharedAccessInfo(SharedObject).BelongsToIntegratedSharedCapableIODevice;
      }

      public IPropertyAdapter GetPropertyAdapter()
      {
         return GetPropertyAdapter(SharedDeviceAccessType);
      }

      protected virtual IEnumerable<ICoreObject> GetAssignedConnectors()
      {
         return PisdService.GetAssignedConnectors(SharedObject.GetConfigObject());
      }

      object GetProperty(PropertyAdapterBase adapter)
      {
         // Assigned is checked first. For example, a result flagged both assigned and outside of
         // project reads as PLC (2), and a result with neither flag reads as Unknown (0).
         var result = SharedDeviceUtility.GetAccessIntegrated(SharedObject);
         if (result.IsAssigned)
            return (int)SharedDeviceAccessTypeEnum.PLC;
         else if (result.IsOutsideOfProject)
            return (int)SharedDeviceAccessTypeEnum.OutsideOfProject;
         else
            return (int)SharedDeviceAccessTypeEnum.Unknown;  
      }

      /// <summary>
      /// These numbers are what callers see, since the property type is int.
      /// </summary>
      private enum SharedDeviceAccessTypeEnum
      {
         Unknown = 0,
         OutsideOfProject = 1,
         PLC = 2
      }
   }
}
