/*
 * Presents one address entry as a set of read-only string properties, each wrapped in its own
 * property adapter. The constructor copies the values out of an AddressDetails once and registers
 * eleven adapters in a fixed sequence. Each adapter is given the same pair of activate and
 * deactivate callbacks. Through these the container keeps one change subscription per core object,
 * shared by all adapters that are active for that object. When the subscription reports a change
 * to the "Name" attribute, the handler asks every tracked adapter of that object to raise a
 * property change; the subscription is dropped when the last adapter deactivates.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
   internal class AddressOverviewPropertyContainer : HwcnCommonCommandPropertyContainerBase
   {
      #region Fields (12) 

      /// <summary>
      /// Maps a core object to its change subscription handle and the adapters currently active for
      /// it. Activate creates an entry holding one adapter, and Deactivate removes the entry once
      /// its list is empty, so a stored list is never left empty. Every adapter built here is bound
      /// to addressDetails.CoreObject, and the callbacks receive that object as the key.
      /// </summary>
      private readonly IDictionary<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>> 
         m_PropertyAdapterToNotify;
      /// <summary>
      /// Help identifiers are passed as the second argument of AddTooltip, one per property. Type
      /// and address use one numeric group; device name, number, size and master system use
      /// another.
      /// </summary>
      private const int s_HelpIdType       = 1114572;
      private const int s_HelpIdStartAddress = 1114573;
      private const int s_HelpIdEndAddress   = 1114574;
      private const int s_HelpIdModelName  = 1114575;
      private const int s_HelpIdPip        = 1114576;
      private const int s_HelpIdRack       = 1114581;
      private const int s_HelpIdSlot       = 1114582;
      private const int s_HelpIdDeviceName = 4735;
      private const int s_HelpIdDeviceNumber = 4736;
      private const int s_HelpIdSize       = 4734;
      private const int s_HelpIdMasterSystem = 4737;

      #endregion Fields 

      #region Constructors (1) 

      /// <summary>
      /// The base container is keyed by the hardware object's core object, while the adapters and
      /// the subscription use addressDetails.CoreObject; these two objects need not be the same.
      /// </summary>
      public AddressOverviewPropertyContainer(IConfigObject hardwareObject, AddressDetails addressDetails)
         : base(hardwareObject.ConfigObject.CoreObject)
      {
         // Created before any adapter is registered, so that the activation callbacks always find
         // an initialized dictionary.
         m_PropertyAdapterToNotify = new Dictionary<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>>();
         // Container-level styles that enable icon view, read-only display in the properties view,
         // and short and long descriptions.
         AddStyle(HwcnCommonCommandStyles.AllowIconView | HwcnCommonCommandStyles.AllowReadOnlyStateInPropertiesView | HwcnCommonCommandStyles.AllowShortDesciption | HwcnCommonCommandStyles.AllowLongDesciption);

         // The adapters are registered in this sequence: type, start, end, size, module, rack,
         // slot, device name, device number, IO system, PIP.
         AddTypePropertyAdapter(addressDetails);
         AddAddressFromPropertyAdapter(addressDetails);
         AddAddressToPropertyAdapter(addressDetails);
         AddSizePropertyAdapter(addressDetails);
         AddModulePropertyAdapter(addressDetails);
         AddRackPropertyAdapter(addressDetails);
         AddSlotPropertyAdapter(addressDetails);
         AddDeviceNamePropertyAdapter(addressDetails);
         AddDeviceNumberPropertyAdapter(addressDetails);
         AddIoSystemPropertyAdapter(addressDetails);
         AddPipPropertyAdapter(addressDetails);
      }

      #endregion Constructors 

      #region Methods (16) 

      // Private Methods (16) 

      private void AddAddressFromPropertyAdapter(AddressDetails addressDetails)
      {
         // Every adapter follows one pattern: a string key, a string PropertyType, a value copied
         // from addressDetails at construction, and browsable, enabled and read-only flags. A
         // maintainer can only look at these values; changes made in the view cannot write them
         // back.
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "AddressFrom", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.StartAddress,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         // The label text is resolved from a resource key through MultiLanguageString, so it
         // follows the UI language rather than being a fixed string.
         propertyAdapter.AddLabel(new MultiLanguageString("Text_AddrFrom", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         // The activate and deactivate callbacks link this adapter's lifetime to the shared
         // subscription bookkeeping in m_PropertyAdapterToNotify.
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         // The tooltip reuses the label's resource key and adds the help id for the start address.
         propertyAdapter.AddTooltip(new MultiLanguageString("Text_AddrFrom", typeof(Resources)), s_HelpIdStartAddress);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddAddressToPropertyAdapter(AddressDetails addressDetails)
      {
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "AddressTo", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.EndAddress,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_AddrTo", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         // Unlike the start address, the tooltip uses its own resource key, distinct from the
         // label.
         propertyAdapter.AddTooltip(new MultiLanguageString("ToolTipEndAddress", typeof(Resources)), s_HelpIdEndAddress);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddDeviceNamePropertyAdapter(AddressDetails addressDetails)
      {
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "DeviceName", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.DeviceName,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_DeviceName", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         // The device name tooltip reuses the label key with the device-name help id.
         propertyAdapter.AddTooltip(new MultiLanguageString("Text_DeviceName", typeof(Resources)), s_HelpIdDeviceName);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddDeviceNumberPropertyAdapter(AddressDetails addressDetails)
      {
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "DeviceNumber", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.DeviceNumber,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_DeviceNumber", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         propertyAdapter.AddTooltip(new MultiLanguageString("Text_DeviceNumber", typeof(Resources)), s_HelpIdDeviceNumber);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddIoSystemPropertyAdapter(AddressDetails addressDetails)
      {
         // The property is keyed "IoSystem" but shows SystemName, and its help id is the
         // master-system one.
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "IoSystem", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.SystemName,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_SystemName", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         propertyAdapter.AddTooltip(new MultiLanguageString("Text_SystemName", typeof(Resources)), s_HelpIdMasterSystem);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddModulePropertyAdapter(AddressDetails addressDetails)
      {
         // The property is keyed "Module" but its value is the model name; the tooltip uses the
         // model-name help id.
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "Module", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.ModelName,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_Module", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         propertyAdapter.AddTooltip(new MultiLanguageString("ToolTipModelName", typeof(Resources)), s_HelpIdModelName);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddPipPropertyAdapter(AddressDetails addressDetails)
      {
         // PIP is the only value converted with ToString, because PropertyType is String. The text
         // is fixed when the container is constructed.
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "PIP", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.PIP.ToString(),
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_PIP", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         propertyAdapter.AddTooltip(new MultiLanguageString("ToolTipPIP", typeof(Resources)), s_HelpIdPip);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddRackPropertyAdapter(AddressDetails addressDetails)
      {
         // The rack number is assigned directly, like the other values; PropertyType is declared
         // as String.
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "Rack", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.RackNumber,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_Rack", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         propertyAdapter.AddTooltip(new MultiLanguageString("Text_Rack", typeof(Resources)), s_HelpIdRack);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddSizePropertyAdapter(AddressDetails addressDetails)
      {
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "Size", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.Size,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_Size", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         propertyAdapter.AddTooltip(new MultiLanguageString("Text_Size", typeof(Resources)), s_HelpIdSize);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddSlotPropertyAdapter(AddressDetails addressDetails)
      {
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "Slot", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.Slot,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_Slot", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         // The slot tooltip uses a dedicated resource key rather than the label key.
         propertyAdapter.AddTooltip(new MultiLanguageString("ToolTipSlot", typeof(Resources)), s_HelpIdSlot);

         AddPropertyAdapter(propertyAdapter);
      }

      private void AddTypePropertyAdapter(AddressDetails addressDetails)
      {
         var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "Type", addressDetails.CoreObject)
         {
            PropertyType = typeof(String),
            PropertyValue = addressDetails.Type,
            Browsable = true,
            Enable = true,
            ReadOnly = true
         };
         propertyAdapter.AddLabel(new MultiLanguageString("Text_Type", typeof(Resources)));
         propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
         propertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
         propertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
         // The type tooltip uses a dedicated resource key and the help id for type.
         propertyAdapter.AddTooltip(new MultiLanguageString("ToolTipType", typeof(Resources)), s_HelpIdType);

         AddPropertyAdapter(propertyAdapter);
      }

      /// <summary>
      /// The first activation for an object subscribes once and starts its list. Each later
      /// activation only appends to that list, so one subscription serves all adapters of the
      /// object. Activating the same adapter twice stores it twice, and it then needs two
      /// deactivations to leave the list.
      /// </summary>
      private void ActivateDynamicBehaviour(IHwcnCommonCommandPropertyAdapter adapter, ICoreObject hardwareObject)
      {
         Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>> tuple;
         if (m_PropertyAdapterToNotify.TryGetValue(hardwareObject, out tuple))
         {
            tuple.Item2.Add(adapter);
            return;
         }

         // SubscribeNotification returns null when the facade cannot be loaded. The entry is
         // stored anyway, so the adapter is still tracked, but no change notifications arrive for
         // that object.
         Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>> notificationWithListOfAdapter = new Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>(SubscribeNotification(hardwareObject), new List<IHwcnCommonCommandPropertyAdapter> { adapter });
         m_PropertyAdapterToNotify.Add(hardwareObject, notificationWithListOfAdapter);
      }

      /// <summary>
      /// Nothing happens when the object has no entry or the adapter is not in its list. Example:
      /// with adapters A and B active, deactivating A leaves [B]; deactivating B empties the list,
      /// which unsubscribes and removes the entry.
      /// </summary>
      private void DeactivateDynamicBehaviour(IHwcnCommonCommandPropertyAdapter adapter, ICoreObject hardwareObject)
      {
         if (!m_PropertyAdapterToNotify.ContainsKey(hardwareObject)) return;

         if (m_PropertyAdapterToNotify[hardwareObject].Item2.Remove(adapter))
         {
            if (m_PropertyAdapterToNotify[hardwareObject].Item2.Count == 0)
            {
               // Unsubscribe runs before the entry is removed, while the handle is still
               // reachable. Because the entry is removed, a later activation subscribes again from
               // scratch.
               UnsubscribeNotfications(m_PropertyAdapterToNotify[hardwareObject].Item1);
               m_PropertyAdapterToNotify.Remove(hardwareObject);
            }
         }
      }

      private IHwcnNotification SubscribeNotification(ICoreObject hardwareObject)
      {
         // The working context is resolved from the hardware object itself, so the subscription
         // uses that object's context.
         IWorkingContext workingContext = GeneralUtilities.GetWorkingContext(hardwareObject);
         // The facade is loaded by its type name through the DLC manager; the "as" cast yields
         // null when the result is not an HwcnBasicsFacade.
         var basicsFacade = workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as HwcnBasicsFacade;
         // Subscribes NotificationHandler to Change notifications with the Converted filter,
         // scoped to this one hardware object.
         return basicsFacade == null ? null : basicsFacade.SubscribeHwcnNotification(NotificationType.Change, NotificationFilterType.Converted, new ObjectNotificationHandler(NotificationHandler), false, hardwareObject);
      }

      private void UnsubscribeNotfications(IHwcnNotification notificationId)
      {
         // The null check lets entries created without a subscription be cleaned up through the
         // same path.
         if (notificationId != null)
         {
            notificationId.Unsubscribe();
         }
      }

      private void NotificationHandler(NotificationType notificationType, IObjectChangesHwcn objectChanges)
      {
         // Only change notifications matter here; any other type is ignored.
         if (notificationType != NotificationType.Change) return;

         // Only a change to the "Name" attribute triggers a refresh. Example: changes to {Comment,
         // Name} cause one refresh pass, and a change to {Comment} alone causes none.
         foreach (var change in objectChanges.GetChangedAttributes())
         {
            if (change.AttributeName != "Name") continue;

            ICoreObject changedCoreObject = objectChanges.GetCoreObject();
            Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>> notificationWithListOfAdapter;
            // A change for an object with no active adapters is skipped. The lookup goes through
            // the same dictionary, so only adapters of the changed object are notified.
            if (!m_PropertyAdapterToNotify.TryGetValue(changedCoreObject, out notificationWithListOfAdapter))
               continue;

            // Each active adapter of the object raises a property change. The null-conditional
            // cast skips adapters that are not HwcnCommonCommandPropertyAdapterBase instances.
            foreach (var propertyAdapter in notificationWithListOfAdapter.Item2)
            {
               (propertyAdapter as HwcnCommonCommandPropertyAdapterBase)?.NotifyPropertyChange();
            }
         }
      }

      #endregion Methods 
   }
}
