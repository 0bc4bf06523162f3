/*
 * A property adapter factory offers the single name SharedDeviceAccessConfigured but does not
 * build the adapter itself. On request it finds the head module of the shared object, which is the
 * object itself if it is a head module, or otherwise the first linked head. It then calls a named
 * method on that head module's base actions, with the shared object as an argument. The adapter
 * comes back in the method data's PropertyAdapter argument, and only when the call succeeds and
 * returns true.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness
{
   class PisdSharedDeviceAccessConfiguredFactory : BaseEomPropertyAdapterFactory
      , ISharedDeviceEomPropertyFactory
   {
      /// <summary>
      /// The only name this factory lists and the only name GetPropertyAdapter accepts.
      /// </summary>
      internal const string SharedDeviceAccessConfigured = "SharedDeviceAccessConfigured";
      protected const int s_PropertyPriority = 999;
      readonly IODeviceConnectorUtility m_IODeviceConnectorNavigator;

      IPisdServiceInternal m_PisdService;
      /// <summary>
      /// Created lazily, but the constructor already reads it, so the service exists from
      /// construction on.
      /// </summary>
      protected IPisdServiceInternal PisdService => m_PisdService ?? (m_PisdService = new ProjectIntegratedSharedDeviceService());

      protected virtual ICoreObject SharedObject { get; }

      ISharedDeviceUtility m_SharedDeviceUtility;
      ISharedDeviceUtility SharedDeviceUtility => m_SharedDeviceUtility ?? (m_SharedDeviceUtility = new SharedDeviceUtilityFacade());

      internal PisdSharedDeviceAccessConfiguredFactory(ICoreObject sharedObject)
      {
         SharedObject = sharedObject ?? throw new ArgumentNullException(nameof(sharedObject));
         m_IODeviceConnectorNavigator = new IODeviceConnectorUtility();
         // SharedDeviceCapable is taken from the shareable-device flag once, at construction.
         SharedDeviceCapable = PisdService.GetSharedAccessInfo(sharedObject).BelongsToIntegratedShareableDevice;
      }

      #region IEomPropertyAdapterFactory Member
      public override IList<string> GetAllPropertyAdapterNames()
      {
         // IsRelevant returns true here, so the list holds the one name unless a subclass
         // overrides it.
         if (!IsRelevant())
         {
            return new List<string>();
         }

         return new List<string> { SharedDeviceAccessConfigured };
      }

      public override IList<string> GetAllPropertyAdapterNamesForPriority()
      {
         return GetAllPropertyAdapterNames();
      }

      public override IPropertyAdapter GetPropertyAdapter(string name)
      {
         // Any other name gives null, so the factory can be asked for names it does not own.
         if (name != SharedDeviceAccessConfigured)
         {
            return null;
         }

         if (!IsRelevant())
         {
            return null;
         }

         return CreateSharedDeviceAccessPropertyAdapter();
      }

      /// <summary>
      /// A virtual hook: a subclass that returns false empties the name lists and makes every
      /// adapter request return null.
      /// </summary>
      public virtual bool IsRelevant()
      {
         return true;
      }
      #endregion

      #region ISharedDeviceEomPropertyFactory Member
      public IPropertyAdapter GetPropertyAdapter()
      {
         return GetPropertyAdapter(SharedDeviceAccessConfigured);
      }

      protected virtual IPropertyAdapter CreateSharedDeviceAccessPropertyAdapter()
      {
         // The shared object's config object is used both to look up the head module and to create
         // the method data.
         var sharedConfigObject = SharedObject.GetConfigObject();
         var headconfigObject = GetHeadModule(sharedConfigObject);
         // With no head module there is no adapter, and the caller gets null, as for an unknown
         // name.
         if (headconfigObject is null)
            return null;

         var methodData = sharedConfigObject.HwcnBasicsFacade.CreateMethodData();
         methodData.Name = "CreateSharedDeviceAccessEomPropertyAdapter";
         methodData.Arguments["SharedObject"] = SharedObject;

         IPropertyAdapter pa = null;
         // The method runs on the head module, not on the shared object. A failed call or a false
         // return gives null, and so does a PropertyAdapter argument that is not an
         // IPropertyAdapter.
         bool success = headconfigObject.BaseActions.CallMethod(methodData);
         if (success && (bool)methodData.ReturnValue)
         {
            pa = methodData.Arguments["PropertyAdapter"] as IPropertyAdapter;
         }
         return pa;
      }

      IConfigBase GetHeadModule(IConfigBase sharedConfigObject)
      {
         // A head module serves as its own head; any other item uses the first object linked as
         // Heads.
         if (DeviceItemType.IsHeadmodule((IConfigObject)sharedConfigObject))
            return sharedConfigObject;
         else
            return GetFirstHeadModule(sharedConfigObject.CoreObject).GetConfigObject();
      }

      ICoreObject GetFirstHeadModule(ICoreObject coreObject)
      {
         // The linked collection is disposed after it is read. With no heads the result is null,
         // and with several heads only the first counts.
         using (var headModules = coreObject.GetLinkedObjects(DeviceItemBaseData.Heads))
            return headModules.Count > 0 ? headModules[0] : null;
      }
      #endregion
   }
}
