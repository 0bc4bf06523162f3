/*
 * Builds one row of an MRP ring participants grid as a set of property adapters, and keeps those
 * adapters current when the hardware objects behind them change. The constructor checks its
 * inputs, stores the business-logic wrapper and then creates six adapters in a fixed order. Each
 * adapter is filled from one DomainRingParticipantsGridData snapshot, and most labels come from
 * the labels dictionary. Some adapters are tied to hardware objects through
 * ActivateDynamicBehaviourAdapter, so value changes on those objects reach NotificationHandler,
 * which maps changed attribute names and link relations to adapter types and calls
 * NotifyPropertyChange on matching adapters. Adapters read the row's current state back through
 * GetSelectedDomainInRow, GetSelectedInstanceNumber and GetSelectedOtherRingport.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.HardwareEditorPage;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using System;
using System.Collections.Generic;
using HwcnModelLoader = Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade;
using CoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using PropertyAdapterChange = System.Tuple<Siemens.Welrator.HwConfiguration.Basics.Basics.Notification.IHwcnNotification, System.Collections.Generic.IList<Siemens.Welrator.HwConfiguration.CommonInterface.IHwcnCommonCommandPropertyAdapter>>;
using System.Collections;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers
{
    internal class ParticipantsGridPropertyContainer : PnIoCommonCommandBaseContainer
    {
        #region members

        /// <summary>
        /// Business-logic wrapper passed to every specialised adapter created here; it also
        /// supplies the domain list, the ring port choices, the instance objects, the ring port
        /// read-only flag and the subnet used for domain lookup.
        /// </summary>
        private DomainRingParticipantsGridBLWrapper m_BLWrapper;

        private const int s_HelpId_Tooltip_Station_DeviceNames = 8712;
        private const int s_HelpId_Tooltip_MrpInstance = 8716;
        private const int s_HelpId_Tooltip_MrpDomain = 8713;
        private const int s_HelpId_Tooltip_MrpRole = 8714;
        /// <summary>
        /// Ring port 1 and ring port 2 share one help id, so both tooltips point to the same help
        /// topic.
        /// </summary>
        private const int s_HelpId_Tooltip_MrpRingport1 = 8715;
        private const int s_HelpId_Tooltip_MrpRingport2 = 8715;

        #endregion

        #region ctors

        /// <summary>
        /// The labels dictionary is not null-checked and must contain every heading key the Add
        /// methods read, because the dictionary indexer throws on a missing key.
        /// </summary>
        public ParticipantsGridPropertyContainer(IHwcnCommonCommandPropertyContainer owner, DomainRingParticipantsGridBLWrapper bLWrapper, DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData ringParticipantsData, 
            CoreObject hwObject, IDictionary<string, MultiLanguageString> labels)
            :base(hwObject)
        {
            if(owner == null)
                throw new ArgumentNullException("owner");

            if(bLWrapper == null)
                throw new ArgumentNullException("bLWrapper");            

            if(ringParticipantsData == null)
                throw new ArgumentNullException("ringParticipantsData");

            // This check runs after base(hwObject) has already received the value, because the
            // base constructor call comes before the body.
            if(hwObject == null)
                throw new ArgumentNullException("hwObject");

            // Must be assigned before LoadProperties, because every adapter constructor and the
            // named-value queries read m_BLWrapper.
            m_BLWrapper = bLWrapper;

            this.AddStyle(HwcnCommonCommandStyles.ItemThemeToggle | HwcnCommonCommandStyles.ItemCommand | HwcnCommonCommandStyles.ItemEditorTopMost);

            LoadProperties(ringParticipantsData, labels);
        }

        #endregion

        #region properties

        internal ParticipantsGridTopLevelPropertyContainer Owner { get; private set; }

        #endregion

        #region methods

        /// <summary>
        /// Adapters are registered in this exact order: station names, instance, domain, role, ring
        /// port 1 and ring port 2. Each Add method ends with AddPropertyAdapter, so a throw in a
        /// later method leaves the earlier adapters registered.
        /// </summary>
        private void LoadProperties(DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData ringParticipantsData,
            IDictionary<string, MultiLanguageString> labels)
        {
            AddStationDeviceNamesPropertyAdapter(ringParticipantsData, labels);
            AddMrpInstancePropertyAdapter(ringParticipantsData, labels);
            AddMrpDomainPropertyAdapter(ringParticipantsData, labels);
            AddMrpRolePropertyAdapter(ringParticipantsData, labels);
            AddMrpRingport1PropertyAdapter(ringParticipantsData, labels);
            AddMrpRingport2PropertyAdapter(ringParticipantsData, labels);
        }

        private void AddStationDeviceNamesPropertyAdapter(DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData data, IDictionary<string, MultiLanguageString> labels)
        {
            // Read-only text cell for the station and device names, bound to both the interface
            // submodule and the head module.
            var propertyAdapter = new StationDeviceNamesPropertyAdapter(m_BLWrapper, this, "StationDevicesNames",
                                        data.InterfaceSubmodule, data.HeadModule)
            {
                PropertyValue = data.StationDeviceNames,
                PropertyType = typeof(String),
                Browsable = true,
                Enable = true,
                ReadOnly = true
            };

            propertyAdapter.AddLabel(labels["Heading_Station_DeviceNames"]);
            propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
            propertyAdapter.AddTooltip(labels["Heading_Station_DeviceNames"], s_HelpId_Tooltip_Station_DeviceNames);

            // The subscription is initialised before the two objects are activated. After that, a
            // "Name" change on either object reaches this adapter through the "Name" case in
            // NotificationHandler.
            propertyAdapter.InitializeObjectChangeSubscription();
            this.ActivateDynamicBehaviourAdapter(propertyAdapter, data.InterfaceSubmodule.CoreObject);
            this.ActivateDynamicBehaviourAdapter(propertyAdapter, data.HeadModule.CoreObject);

            this.AddPropertyAdapter(propertyAdapter);
        }

        private void AddMrpInstancePropertyAdapter(DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData data, IDictionary<string, MultiLanguageString> labels)
        {
            // Plain read-only int adapter with no specialised type and no hardware object
            // activated for it, so NotificationHandler never notifies it;
            // GetSelectedInstanceNumber reads its value.
            var propertyAdapter = new HwcnCommonCommandPropertyAdapterBase(this, "MrpInstance", null)
            {
                PropertyValue = data.MrpInstance,
                PropertyType = typeof(int),
                Browsable = true,
                Enable = true,
                ReadOnly = true
            };

            propertyAdapter.AddLabel(labels["Heading_MrpInstance"]);
            propertyAdapter.AddStyle(HwcnCommonCommandStyles.None);
            propertyAdapter.AddTooltip(labels["Heading_MrpInstance"], s_HelpId_Tooltip_MrpInstance);

            this.AddPropertyAdapter(propertyAdapter);
        }

        private void AddMrpDomainPropertyAdapter(DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData data, IDictionary<string, MultiLanguageString> labels)
        {
            // The domain adapter is bound to the interface submodule by default. When multiple MRP
            // instances are available, it uses the instance object for data.MrpInstance; for
            // example, instance 2 uses whatever GetInstanceObject returns for 2.
            CoreObject deviceItem = data.InterfaceSubmodule.CoreObject;
            if (MultipleMrpUtilities.AreMultipleInstancesAvailable(data.InterfaceSubmodule))
            {
                deviceItem = m_BLWrapper.GetInstanceObject(data.InterfaceSubmodule, data.MrpInstance);
            }

            // Editable drop-down whose value is an IConfigBase domain, unlike the neighbouring
            // read-only cells.
            var propertyAdapter = new ParticipantsGridMrpDomainPropertyAdapter(m_BLWrapper, this, "MrpDomain", data.InterfaceSubmodule, deviceItem)            
            {
                PropertyValue = data.MrpDomain,
                PropertyType = typeof(IConfigBase),
                Browsable = true,
                Enable = true,
                ReadOnly = false
            };

            propertyAdapter.AddLabel(labels["Heading_MrpDomain"]);
            propertyAdapter.AddStyle(HwcnCommonCommandStyles.ValueDropDown);
            // The tooltip text comes from PNFunctions.Tooltip_MrpDomainName, not from the labels
            // dictionary.
            propertyAdapter.AddTooltip(PNFunctions.Tooltip_MrpDomainName, s_HelpId_Tooltip_MrpDomain);
            // These callbacks let the adapter subscribe and unsubscribe hardware objects itself
            // after construction, through this container's dynamic-behaviour methods.
            propertyAdapter.AddActivateDynamicBehaviourCallback(this.ActivateDynamicBehaviourAdapter);
            propertyAdapter.AddDeactivateDynamicBehaviourCallback(this.DeactivateDynamicBehaviourAdapter);

            propertyAdapter.InitializeObjectChangeSubscription();

            propertyAdapter.NamedValues = m_BLWrapper.GetAllMrpDomain();
            // Every offered domain's core object is activated for this adapter, so renaming any
            // listed domain raises a "Name" notification for it. A named value that is not an
            // IConfigObject passes null instead.
            propertyAdapter.NamedValues.ForEach(item => this.ActivateDynamicBehaviourAdapter(propertyAdapter, (item.Value as IConfigObject)?.ConfigObject.CoreObject));

            this.AddPropertyAdapter(propertyAdapter);
        }

        private void AddMrpRingport1PropertyAdapter(DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData initData, IDictionary<string, MultiLanguageString> labels)
        {
            var propertyAdapter = new ParticipantsGridRingPortPropertyAdapter(m_BLWrapper, this, "MrpRingport1",
                                        initData.InterfaceSubmodule.CoreObject, MultipleMrpUtilities.AreMultipleInstancesAvailable(initData.InterfaceSubmodule))
            {PropertyValue = initData.MrpRingport1.CoreObject, Browsable = true, Enable = true };

            // Both ring port adapters compute the same flag from the same two ports, so the two
            // combo boxes are read-only or editable together.
            propertyAdapter.ReadOnly = m_BLWrapper.EvaluateRingPortComboBoxReadOnlyFlag(initData.InterfaceSubmodule, initData.MrpRingport1, initData.MrpRingport2);
            propertyAdapter.AddLabel(labels["Heading_MrpRingport1"]);
            propertyAdapter.AddStyle(HwcnCommonCommandStyles.ValueDropDown);
            propertyAdapter.PropertyType = typeof(CoreObject);            
            propertyAdapter.AddTooltip(labels["Heading_MrpRingport1"], s_HelpId_Tooltip_MrpRingport1);

            // NamedValues have to be done at the end for changing the combobox ReliesOnObjects dynamically depending on the selected ringport types
            propertyAdapter.NamedValues = m_BLWrapper.GetFilteredRingPortComboBoxValues(initData.InterfaceSubmodule, port =>
            {
                // Leaves out the port currently chosen as ring port 2; for example, if ring port 2
                // is port X, combo 1 lists every filtered port except X. Because of the "as" cast,
                // NamedValues becomes null if the wrapper returns anything other than a
                // List<NamedValue>.
                return port.Id != initData.MrpRingport2.CoreObject.Id;
            }) as List<NamedValue>;

            // Subscription is initialised only after NamedValues is set, in line with the ordering
            // required by the comment above.
            propertyAdapter.InitializeObjectChangeSubscription();

            this.AddPropertyAdapter(propertyAdapter);
        }

        private void AddMrpRingport2PropertyAdapter(DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData initData, IDictionary<string, MultiLanguageString> labels)
        {
            var propertyAdapter = new ParticipantsGridRingPortPropertyAdapter(m_BLWrapper, this, "MrpRingport2",
                                        initData.InterfaceSubmodule.CoreObject, MultipleMrpUtilities.AreMultipleInstancesAvailable(initData.InterfaceSubmodule))
            { PropertyValue = initData.MrpRingport2.CoreObject, Browsable = true, Enable = true };

            // Same read-only evaluation as ring port 1, so both ring port cells stay consistent.
            propertyAdapter.ReadOnly = m_BLWrapper.EvaluateRingPortComboBoxReadOnlyFlag(initData.InterfaceSubmodule, initData.MrpRingport1, initData.MrpRingport2);
            propertyAdapter.AddLabel(labels["Heading_MrpRingport2"]);
            propertyAdapter.AddStyle(HwcnCommonCommandStyles.ValueDropDown);            
            propertyAdapter.PropertyType = typeof(CoreObject);
            propertyAdapter.AddTooltip(labels["Heading_MrpRingport2"], s_HelpId_Tooltip_MrpRingport2);

            propertyAdapter.NamedValues = m_BLWrapper.GetFilteredRingPortComboBoxValues(initData.InterfaceSubmodule, port =>
            {
                // Mirror of the ring port 1 filter: the port chosen as ring port 1 is left out of
                // this combo.
                return port.Id != initData.MrpRingport1.CoreObject.Id;
            }) as List<NamedValue>;

            propertyAdapter.InitializeObjectChangeSubscription();
            this.AddPropertyAdapter(propertyAdapter);
        }

        private void AddMrpRolePropertyAdapter(DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData initData, IDictionary<string, MultiLanguageString> labels)
        {
            // Unlike the domain adapter, the role adapter moves to the instance object only when
            // multiple instances are both available and active; if they are available but
            // inactive, it stays on the interface submodule.
            CoreObject deviceItem = initData.InterfaceSubmodule.CoreObject;
            if (MultipleMrpUtilities.AreMultipleInstancesAvailable(initData.InterfaceSubmodule) && MultipleMrpUtilities.AreMultipleInstancesActive(initData.InterfaceSubmodule))
            {
                deviceItem = m_BLWrapper.GetInstanceObject(initData.InterfaceSubmodule, initData.MrpInstance);
            }

            var propertyAdapter = new ParticipantsGridMrpRolePropertyAdapter(m_BLWrapper, this, "MrpRole", 
                                        deviceItem, initData.InterfaceSubmodule )
            {
                PropertyValue = initData.MrpRole,
                Browsable = true,
                Enable = true,
                ReadOnly = false
            };

            propertyAdapter.AddLabel(labels["Heading_MrpRole"]);
            propertyAdapter.AddStyle(HwcnCommonCommandStyles.ValueDropDown);
            // PropertyType is set before InitilizeMRPRoles fills the NamedValues with PnMrpRole
            // keys.
            propertyAdapter.PropertyType = typeof(PnMrpRole);

            InitilizeMRPRoles(propertyAdapter, initData);
            
            propertyAdapter.AddTooltip(labels["Heading_MrpRole"], s_HelpId_Tooltip_MrpRole);
            // The adapter is registered as its own validator.
            propertyAdapter.AddValidation(propertyAdapter);
            
            propertyAdapter.AddActivateDynamicBehaviourCallback(this.ActivateDynamicBehaviourAdapter);
            propertyAdapter.AddDeactivateDynamicBehaviourCallback(this.DeactivateDynamicBehaviourAdapter);

            propertyAdapter.InitializeObjectChangeSubscription();

            this.AddPropertyAdapter(propertyAdapter);
        }

        /// <summary>
        /// Chooses the role list by instance. Instance numbers above 1, or active multiple
        /// instances, use the multiple-instance roles; for example, instance 2 uses
        /// GetVisibleMrpMultipleRoles even when multiple instances are inactive, while instance 1
        /// with inactive multiples uses GetVisibleMrpRoles.
        /// </summary>
        private void InitilizeMRPRoles(PnIoCommonCommandBaseAdapter propertyAdapter, DomainRingParticipantsGridBLWrapper.DomainRingParticipantsGridData initData)
        {
            List<NamedValue> visibleMrpRolesComboBox = new List<NamedValue>();
            Dictionary<PnMrpRole, string> possibleValues;
            if (initData.MrpInstance > 1 || MultipleMrpUtilities.AreMultipleInstancesActive(initData.InterfaceSubmodule))
            {
                possibleValues = MultipleMrpUtilities.GetVisibleMrpMultipleRoles(initData.InterfaceSubmodule, initData.MrpInstance);
            }
            else
            {
                possibleValues = MultipleMrpUtilities.GetVisibleMrpRoles(initData.InterfaceSubmodule);
            }

            foreach (KeyValuePair<PnMrpRole, string> roleValuePair in possibleValues)
            {
                // Each role becomes a NamedValue built from the role's display string and the
                // PnMrpRole value.
                visibleMrpRolesComboBox.Add(new NamedValue(roleValuePair.Value, roleValuePair.Key));
            }

            // NamedValues is assigned only when at least one role is visible; with an empty
            // dictionary, the adapter's existing NamedValues stay as they are.
            if ((visibleMrpRolesComboBox != null) && (visibleMrpRolesComboBox.Count > 0))
            {
                propertyAdapter.NamedValues = visibleMrpRolesComboBox;
            }
        }

        /// <summary>
        /// Internal entry point that lets adapters drop a hardware object subscription through the
        /// base container.
        /// </summary>
        internal void DeactivateHardwareObjectNotification(IHwcnCommonCommandPropertyAdapter callerPropertyAdapter, CoreObject deviceItem)
        {
            DeactivateDynamicBehaviourAdapter(callerPropertyAdapter, deviceItem);
        }

        /// <summary>
        /// Internal counterpart that lets adapters add a hardware object subscription through the
        /// base container.
        /// </summary>
        internal void ActivateHardwareObjectNotification(IHwcnCommonCommandPropertyAdapter callerPropertyAdapter, CoreObject deviceItem)
        {
            ActivateDynamicBehaviourAdapter(callerPropertyAdapter, deviceItem);
        }

        /// <summary>
        /// Resolves the row's selected domain. It turns the MrpDomain adapter's value into a string
        /// and looks up an RT domain by that string through the subnet's domain-management ACF. The
        /// result is null when no such ACF exists or no domain matches.
        /// </summary>
        internal IConfigObject GetSelectedDomainInRow()
        {
            var propertyAdapter = Get("MrpDomain");
            var acfDomainManagement = m_BLWrapper.Subnet.AcfManager.GetSingleAcfByInterface(typeof(IAcfDomainManagement)) as IAcfDomainManagement;

            // The domain adapter's PropertyValue must be non-null here, because ToString is called
            // on it without a null check.
            return acfDomainManagement?.GetDomain(propertyAdapter.PropertyValue.ToString(), PnDomainType.RT)?.ConfigObject;
        }

        internal int GetSelectedInstanceNumber()
        {
            var propertyAdapter = Get("MrpInstance");
            // Casting the result to int throws if the adapter or its value is null, so this needs
            // the MrpInstance adapter to exist with an int value.
            return (int)propertyAdapter?.PropertyValue;
        }

        internal CoreObject GetSelectedOtherRingport(string callerRingPortPAName)
        {
            // Any caller name other than "MrpRingport1" yields "MrpRingport1"; for example,
            // "MrpRingport2" returns ring port 1's selection.
            string propertyAdapterNameToGet = callerRingPortPAName == "MrpRingport1" ? "MrpRingport2" : "MrpRingport1";
            var otherPropertyAapter = Get(propertyAdapterNameToGet);
            // The "as" cast gives null when the other adapter's value is not a CoreObject.
            CoreObject otherSelectedRingport = otherPropertyAapter.PropertyValue as CoreObject;

            return otherSelectedRingport;
        }

        /// <summary>
        /// Only ValueChanged notifications are handled. Each changed attribute and each changed
        /// link is checked on its own, so one change set can notify the same adapter type several
        /// times.
        /// </summary>
        protected override void NotificationHandler(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
                                                    Basics.Basics.Notification.IObjectChangesHwcn objectChanges)
        {
            if (notificationType == Siemens.Automation.ObjectFrame.Notification.NotificationType.ValueChanged)
            {
                if (objectChanges.IsAttributesChanged)
                {
                    foreach (var attributeChangeHwcn in objectChanges.GetChangedAttributes())
                    {
                        switch (attributeChangeHwcn.AttributeName)
                        {
                            // A rename can affect the station names, the ring port entries and the
                            // domain entries, so all three adapter types are notified.
                            case "Name":
                                SendNotificationToAdapters<StationDeviceNamesPropertyAdapter>(objectChanges);
                                SendNotificationToAdapters<ParticipantsGridRingPortPropertyAdapter>(objectChanges);
                                SendNotificationToAdapters<ParticipantsGridMrpDomainPropertyAdapter>(objectChanges);
                                break;
                            // Both the single-instance and the per-instance role attributes
                            // refresh only the role adapter.
                            case "PnMrpRole":
                            case "PnInstanceMrpRole":
                                SendNotificationToAdapters<ParticipantsGridMrpRolePropertyAdapter>(objectChanges);
                                break;
                            case "PnMrpIsSelectedRingPort":
                                SendNotificationToAdapters<ParticipantsGridRingPortPropertyAdapter>(objectChanges);
                                break;
                            default:
                                break;
                        }
                    }
                }

                if (objectChanges.IsLinkChanged)
                {
                    foreach (var linkChangeHwcn in objectChanges.GetChangedLinks())
                    {
                        // The raw relation id is cast to the ObjectFrame RelationId so it can be
                        // compared with the model's relation constants.
                        var relationId = (Siemens.Automation.ObjectFrame.Meta.RelationId)linkChangeHwcn.Relation.Id.Id;
                        // A change in a device item's domain links, or in a domain instance's link
                        // to its domain, refreshes the domain adapter; other relations are
                        // ignored.
                        if (relationId == DeviceItemBaseData.Domains || relationId == DomainInstanceData.DomainInstanceToDomain)
                        {
                            SendNotificationToAdapters<ParticipantsGridMrpDomainPropertyAdapter>(objectChanges);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the adapters registered for the changed core object and calls NotifyPropertyChange
        /// only on those of type T. Nothing happens if the object has no entry.
        /// </summary>
        private void SendNotificationToAdapters<T>(IObjectChangesHwcn objectChanges) where T : HwcnCommonCommandPropertyAdapterBase
        {
            var hardwareObject = objectChanges.GetCoreObject();

            PropertyAdapterChange propertyAdapterChange;
            // The lookup runs on a copy. The adapter lists being looped over therefore cannot be
            // altered by later changes to PropertyAdapterToNotify, such as activations or
            // deactivations made while adapters handle their notification.
            if (this.CreateDeepcopyOf(PropertyAdapterToNotify).TryGetValue(hardwareObject, out propertyAdapterChange))
            {
                foreach (HwcnCommonCommandPropertyAdapterBase adapter in propertyAdapterChange.Item2)
                {
                    if (adapter is T)
                        adapter?.NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// Copies the dictionary and each adapter list, but the keys, the notification objects and
        /// the adapters themselves are shared with the original. The source is a dictionary, so
        /// result.Add never meets a duplicate key.
        /// </summary>
        private IDictionary<CoreObject, PropertyAdapterChange> CreateDeepcopyOf(IDictionary<CoreObject, PropertyAdapterChange> propertyAdapterToNotify)
        {
            IList<IHwcnCommonCommandPropertyAdapter> list;
            IDictionary<CoreObject, PropertyAdapterChange> result = new Dictionary<CoreObject, PropertyAdapterChange>();
            foreach (var pair in propertyAdapterToNotify)
            {
                list = new List<IHwcnCommonCommandPropertyAdapter>();

                foreach (var propAdapter in pair.Value.Item2)
                {
                    list.Add(propAdapter);
                }

                var item = new KeyValuePair<CoreObject, PropertyAdapterChange>(pair.Key,
                    Tuple.Create(pair.Value.Item1, list));
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// A null hardware object yields no subscription.
        /// </summary>
        protected override Basics.Basics.Notification.IHwcnNotification SubscribeNotification(CoreObject hardwareObject)
        {
            if (hardwareObject == null)
                return null;

            // Loads the HWCN model loader from the object's working context. If the loaded item is
            // not an HwcnModelLoader, it returns null; otherwise it subscribes to ValueChanged
            // notifications for structure and attribute changes on that object and routes them to
            // NotificationHandler.
            return GeneralUtilities.GetWorkingContext(hardwareObject)
                .DlcManager
                .Load(HwcnModelLoader.ModelLoaderId) is HwcnModelLoader hwcnModelLoader
                    ? hwcnModelLoader.SubscribeHwcnNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType.ValueChanged,
                        Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.Structure | Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.Attribute,
                        hardwareObject, NotificationHandler)
                    : null;
        }

        #endregion
    }
}
