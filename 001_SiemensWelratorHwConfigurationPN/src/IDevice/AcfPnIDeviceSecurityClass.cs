/*
 * Exposes the DCP read-only and DCP synchronization features of an I-Device interface submodule
 * through the action framework. InitAcf calls InitActions, which registers generic method
 * callbacks and one edit-action handler on the manager's BaseActions. PrepareRemove calls
 * CloseActions, which unregisters the same set. The callbacks answer status queries, push the DCP
 * read-only setting to the I-Device, log value changes through a logger loaded at run time, and
 * add an attribute when a virtual device is built. For the edit modes, EditInitEom schedules
 * OnEomEdit, which builds a fresh property adapter factory for the current object and adds the
 * requested adapters to each priority item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Telemetry;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// ACF for I-Device SecurityClass
    /// </summary>
    [Acf("AcfPnIDeviceSecurityClass", ComponentType.Unknown)]
    public class AcfPnIDeviceSecurityClass : AcfBase
    {
        /// <summary>
        /// Loaded by name through the working context's DlcManager in
        /// GenericMethodLogIDeviceDCPReadOnlyValueChange; if the loaded object does not implement
        /// ISecurityClassLogger, nothing is logged.
        /// </summary>
        private const string s_SecurityClassLoggerDlc = "Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.SecurityClass.Telemetry.SecurityClassLogger";

        private OpennessUtilities m_OpennessUtilities;
        /// <summary>
        /// The first read creates the instance, and both adapter-adding methods reuse it for the
        /// lifetime of this ACF.
        /// </summary>
        private OpennessUtilities OpennessUtilities { get { return m_OpennessUtilities ?? (m_OpennessUtilities = new OpennessUtilities()); } }

        /// <summary>
        /// Constructor
        /// </summary>
        public AcfPnIDeviceSecurityClass(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// Inti the ACF for an object
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            // Throwing before base.InitAcf means a null manager leaves no partial initialization
            // and no registered actions.
            if (mgr == null)    // FxCop argument checking
                throw new ArgumentNullException("mgr");

            // base initialization
            base.InitAcf(mgr);

            // init actions and properties
            InitActions();
        }

        /// <summary>
        /// Indicates the acf will be removed, use this method for cleanup tasks
        /// </summary>
        public override void PrepareRemove()
        {
            // base call
            base.PrepareRemove();

            // close actions and properties
            CloseActions();
        }

        /// <summary>
        /// Register actions
        /// </summary>
        private void InitActions()
        {
            // CloseActions has the same guard, so in a temporary context actions are neither
            // registered nor unregistered.
            if (AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            var actions = AcfManager.BaseActions;
            // Without a BaseActions instance no callbacks are registered, and CloseActions returns
            // early in the same way.
            if (actions == null)
                return;

            // Every identifier registered here has a matching Unregister call in CloseActions; a
            // new registration needs its counterpart there, or the callback stays bound after
            // removal.
            actions.RegisterMethod(ActionIdentifiers.GenericMethod.GetIDeviceDCPFeaturesSupported, new MethodCallback(GenericMethodGetDCPSupported));
            actions.RegisterMethod(ActionIdentifiers.GenericMethod.GetIDeviceDCPReadOnlyStatus, new MethodCallback(GenericMethodGetDCPReadOnlyStatus));
            actions.RegisterMethod(ActionIdentifiers.GenericMethod.AssignedControllerSupportsDCPSynchronization, new MethodCallback(GenericMethodAssignedControllerDCPSupported));
            actions.RegisterMethod(ActionIdentifiers.GenericMethod.GetIDeviceSynchronizeDCPSettingsStatus, new MethodCallback(GenericMethodGetSynchronizeDCPStatus));
            // One handler serves both edit modes; OnEomEdit tells them apart by the EditMode of
            // the action data.
            actions.RegisterForEditAction(new string[] { ActionIdentifiers.EditMode.AllReadableEomAttributes, ActionIdentifiers.EditMode.SelectedReadableEomAttributes }, new ActionInitEventHandler(EditInitEom));
            actions.RegisterMethod(ActionIdentifiers.GenericMethod.LogIDeviceDCPReadOnlyValueChange, new MethodCallback(GenericMethodLogIDeviceDCPReadOnlyValueChange));
            actions.RegisterMethod(ActionIdentifiers.GenericMethod.SynchronizeDCPReadOnlySettingToIoDevice, new MethodCallback(GenericMethodSynchronizeDCPReadonlySettingToIDevice));
            actions.RegisterMethod(ActionIdentifiers.GenericMethod.GetAdditionalBackpackAttributesIntoVirtualDevice, GenericMethodGetAdditionalBackpackAttributesIntoVirtualDevice);
        }

        /// <summary>
        /// Unregister actions and properties
        /// </summary>
        private void CloseActions()
        {
            if (AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            var actions = AcfManager.BaseActions;
            if (actions == null)
                return;

            actions.UnregisterMethod(ActionIdentifiers.GenericMethod.GetIDeviceDCPFeaturesSupported);
            actions.UnregisterMethod(ActionIdentifiers.GenericMethod.GetIDeviceDCPReadOnlyStatus);
            actions.UnregisterMethod(ActionIdentifiers.GenericMethod.AssignedControllerSupportsDCPSynchronization);
            actions.UnregisterMethod(ActionIdentifiers.GenericMethod.GetIDeviceSynchronizeDCPSettingsStatus);
            // A new delegate is passed here, but .NET delegates compare equal by target and
            // method, so it matches the one registered in InitActions.
            actions.UnregisterForEditAction(new string[] { ActionIdentifiers.EditMode.AllReadableEomAttributes, ActionIdentifiers.EditMode.SelectedReadableEomAttributes }, new ActionInitEventHandler(EditInitEom));
            actions.UnregisterMethod(ActionIdentifiers.GenericMethod.LogIDeviceDCPReadOnlyValueChange);
            actions.UnregisterMethod(ActionIdentifiers.GenericMethod.SynchronizeDCPReadOnlySettingToIoDevice);
            actions.UnregisterMethod(ActionIdentifiers.GenericMethod.GetAdditionalBackpackAttributesIntoVirtualDevice);
        }


        /// <summary>
        /// Editor Initialization
        /// </summary>
        private void EditInitEom(object sender, ActionInitEventArgs e)
        {
            // OnEomEdit does no work when the edit action starts; it runs when the action manager
            // reaches step 5000 of this action.
            e.ActionManager.RegisterForStep(5000, OnEomEdit);
        }

        /// <summary>
        /// Step callback on edit action
        /// </summary>
        private void OnEomEdit(int stepno, IActionData data)
        {
            IPrioEditActionData prioEditActionData = data as IPrioEditActionData;
            // Only priority edit data carries the items that adapters are added to, so any other
            // action data is ignored.
            if (prioEditActionData == null)
            {
                return;
            }

            // Each item tied to the current object in the Owner role gets adapters from its own
            // factory instance.
            foreach (IActionDataPrioEditItem actionDataPrioEditItem in prioEditActionData.GetItems(data.CurrentObject, ActionObjectRoles.Owner))
            {
                switch (prioEditActionData.EditMode)
                {
                    case ActionIdentifiers.EditMode.AllReadableEomAttributes:
                        // Passing false makes an empty AdapterNames list mean "every adapter the
                        // factory knows".
                        AddSelectedPropertyAdapters(data.CurrentObject, actionDataPrioEditItem, false);
                        break;
                    case ActionIdentifiers.EditMode.SelectedReadableEomAttributes:
                        object findAllIndicator = data.CustomArguments[ActionIdentifiers.CustomArguments.FindAll];
                        // The flag has to be present and be a boxed bool that is true. A missing,
                        // null, non-bool or false value falls back to selected filtering, where an
                        // empty name list adds nothing.
                        if (findAllIndicator != null && findAllIndicator is bool && ((bool)findAllIndicator == true))
                        {
                            AddAllRequestedPropertyAdapters(data.CurrentObject, actionDataPrioEditItem);
                        }
                        else
                        {
                            AddSelectedPropertyAdapters(data.CurrentObject, actionDataPrioEditItem, true);
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Adds only requested names found in the factory's priority name list, which may differ
        /// from the list returned by GetAllPropertyAdapterNames. Unknown names are skipped without
        /// error. A failed add sets the result to false, but the loop still tries the remaining
        /// names.
        /// </summary>
        private bool AddAllRequestedPropertyAdapters(IConfigBase currentObject, IActionDataPrioEditItem prioItem)
        {
            IDeviceSecurityClassEomPropertyAdapterFactory factory = GetIDeviceSecurityClassEomPropertyAdapterFactory(currentObject.CoreObject);
            IList<string> allAdapterNames = factory.GetAllPropertyAdapterNamesForPriority();
            IList<string> lRequestedPropertyAdapterNames = prioItem.AdapterNames;
            bool lResult = true;
            foreach (string lPropertyAdapterName in lRequestedPropertyAdapterNames)
            {
                // Example: requested ["A", "X"] with priority names ["A", "B"] adds only A and
                // still returns true if that add succeeds.
                if (allAdapterNames.Contains(lPropertyAdapterName))
                {
                    IPropertyAdapter lSelectedAdapter = factory.GetPropertyAdapter(lPropertyAdapterName);
                    if (!OpennessUtilities.AddPropertyAdapterForPriority(prioItem, lSelectedAdapter))
                    {
                        lResult = false;
                    }
                }
            }
            return lResult;
        }

        /// <summary>
        /// Resolves the name list first and then adds an adapter for each name. With an empty
        /// request and isSelectedProperty false, all factory names are used. With
        /// isSelectedProperty true, or with any names supplied, the request is filtered against the
        /// factory names, so an empty request adds nothing. Returns false if any add fails.
        /// </summary>
        private bool AddSelectedPropertyAdapters(IConfigBase currentObject, IActionDataPrioEditItem prioItem, bool isSelectedProperty)
        {
            bool lResult = true;

            IList<string> lRequestedPropertyAdapterNames = prioItem.AdapterNames;

            IDeviceSecurityClassEomPropertyAdapterFactory factory = GetIDeviceSecurityClassEomPropertyAdapterFactory(currentObject.CoreObject);

            if (lRequestedPropertyAdapterNames.Count == 0 && !isSelectedProperty)
            {
                lRequestedPropertyAdapterNames = factory.GetAllPropertyAdapterNames();
            }
            else
            {
                IList<string> selectedAdapterNames = new List<string>();
                IList<string> allAdapterNames = factory.GetAllPropertyAdapterNames();
                // Filtering keeps the requested order and keeps duplicates: ["A", "Z", "A"]
                // against ["A", "B"] becomes ["A", "A"].
                foreach (string lPropertyAdapterName in lRequestedPropertyAdapterNames)
                {
                    if (allAdapterNames.Contains(lPropertyAdapterName))
                    {
                        selectedAdapterNames.Add(lPropertyAdapterName);
                    }
                }
                lRequestedPropertyAdapterNames = selectedAdapterNames;
            }

            foreach (string lPropertyAdapterName in lRequestedPropertyAdapterNames)
            {
                IPropertyAdapter lSelectedAdapter = factory.GetPropertyAdapter(lPropertyAdapterName);
                // A failure does not stop the loop; later adapters are still attempted and only
                // the overall result becomes false.
                if (!OpennessUtilities.AddPropertyAdapterForPriority(prioItem, lSelectedAdapter))
                {
                    lResult = false;
                }
            }

            return lResult;
        }

        /// <summary>
        /// Builds a new factory on each call from two components bound to the given submodule. Each
        /// component gets its own helper, attribute utility and navigation instances.
        /// </summary>
        private IDeviceSecurityClassEomPropertyAdapterFactory GetIDeviceSecurityClassEomPropertyAdapterFactory(ICoreObject interfaceSubmodule)
        {
            IPnSecurityClassEomPropertyAdapterComponent dcpEnable = new DCPEnableReadOnlyPropertyAdapterComponent(interfaceSubmodule, new IDeviceSecurityClassHelper(new IDeviceAttributeUtility(), new IDeviceNavigation()));
            IPnSecurityClassEomPropertyAdapterComponent dcpSync = new DCPSynchronizeActiveEomPropertyAdapterComponent(interfaceSubmodule, new IDeviceSecurityClassHelper(new IDeviceAttributeUtility(), new IDeviceNavigation()));

            PnSecurityClassEomPropertyAdapterComponentContainer container = new PnSecurityClassEomPropertyAdapterComponentContainer
            {
                DCPEnableReadOnlyEomPropertyAdapterComponent = dcpEnable,
                DCPSynchronizeActiveEomPropertyAdapterComponent = dcpSync,
            };

            return new IDeviceSecurityClassEomPropertyAdapterFactory(interfaceSubmodule, container);
        }

        private void GenericMethodGetDCPSupported(IMethodData data)
        {
            if (data == null)  // FxCop argument checking
            {
                return;
            }
            // Reports the DCP features as supported for every object this ACF is attached to,
            // without reading any attribute.
            data.ReturnValue = true;
        }

        private void GenericMethodGetDCPReadOnlyStatus(IMethodData data)
        {
            if (data == null)  // FxCop argument checking
            {
                return;
            }
            // A new helper is created on each call, and the state is read from the calling config
            // object's core object.
            IIDeviceSecurityClassHelper securityClassHelper = new IDeviceSecurityClassHelper(new IDeviceAttributeUtility(), new IDeviceNavigation());
            data.ReturnValue = securityClassHelper.GetDcpReadOnlyState(data.ConfigObject.CoreObject);
        }

        private void GenericMethodGetSynchronizeDCPStatus(IMethodData data)
        {
            if (data == null)  // FxCop argument checking
            {
                return;
            }
            IIDeviceSecurityClassHelper securityClassHelper = new IDeviceSecurityClassHelper(new IDeviceAttributeUtility(), new IDeviceNavigation());
            data.ReturnValue = securityClassHelper.GetSynchronizeDcpState(data.ConfigObject.CoreObject);
        }

        private void GenericMethodAssignedControllerDCPSupported(IMethodData data)
        {
            if (data == null)  // FxCop argument checking
            {
                return;
            }

            // The result starts as false and stays false when there are no IO devices or none has
            // a controller interface that qualifies.
            data.ReturnValue = false;
            var ios = NavigationUtilities.GetIODevices(data.ConfigObject.CoreObject);
            foreach (ICoreObject iodevice in ios)
            {
                // The null-conditional covers IO devices without an assigned controller interface;
                // those are skipped.
                var controller = NavigationUtilities.GetControllerInterfaceOfIODevice(iodevice)?.GetConfigObject();
                if (controller != null)
                {
                    AttributeAccessCode ac = new AttributeAccessCode();
                    // The value read is discarded. A successful read of
                    // DCPEnableReadOnlyDefaultSetting alone decides, so the first controller whose
                    // read succeeds ends the search with true.
                    controller.AttributeAccess.GetAnyAttribute<bool>(DeviceAttributes.DCPEnableReadOnlyDefaultSetting, ac, false);
                    if (ac.IsOkay)
                    {
                        data.ReturnValue = true;
                        return;
                    }
                }
            }
        }

        private void GenericMethodSynchronizeDCPReadonlySettingToIDevice(IMethodData data)
        {
            if (data == null)
            {
                return;
            }

            object writeDCP = data.Arguments[ActionIdentifiers.MethodArguments.EnableDCPReadOnly];
            // An explicit bool argument is forwarded as the value to write. A missing or non-bool
            // argument selects the overload that takes only the submodule.
            if (writeDCP != null && writeDCP is bool)
            {
                IDeviceDCPSynchronizer.SynchronizeDCPReadOnlySettingToIDevice(data.ConfigObject.CoreObject, (bool)writeDCP);
            }
            else
            {
                IDeviceDCPSynchronizer.SynchronizeDCPReadonlySettingToIDevice(data.ConfigObject.CoreObject);
            }
        }

        private void GenericMethodLogIDeviceDCPReadOnlyValueChange(IMethodData data)
        {
            if (data == null)
            {
                return;
            }

            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            // The value is used only when the access code reports success; otherwise nothing is
            // logged.
            bool isDCPEnableReadOnlySet = data.ConfigObject.AttributeAccess.GetAnyAttribute<bool>(DeviceAttributes.DCPEnableReadOnly, attributeAccess, true);

            if (attributeAccess.IsOkay)
            {
                ICoreObject componentInterfaceSubmodule = data.ConfigObject.CoreObject;
                // GetWorkingContext may return null, in which case the logger is null and logging
                // is skipped.
                ISecurityClassLogger securityClassLogger = componentInterfaceSubmodule.GetWorkingContext()?.DlcManager.Load(s_SecurityClassLoggerDlc) as ISecurityClassLogger;
                if (securityClassLogger != null)
                {
                    var deviceItem = componentInterfaceSubmodule.GetParent();
                    // The parent device item supplies type, order number, firmware version and
                    // type name for the log entry; without IDeviceItemData these become null, and
                    // the type becomes -1.
                    var parentData = deviceItem.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
                    long parentType = parentData?.DeviceItemType ?? -1;
                    var projectId = securityClassLogger.GetProjectId(componentInterfaceSubmodule);
                    var deviceItemId = deviceItem.Id.ToString();
                    
                    // The first two arguments are the inverse and the current value of the
                    // attribute, for example a read value of true logs (false, true).
                    securityClassLogger.LogDcpDetails(
                        !isDCPEnableReadOnlySet,
                        isDCPEnableReadOnlySet,
                        projectId,
                        deviceItemId, 
                        parentType,
                        parentData?.OrderNumber,
                        parentData?.FwVersion,
                        parentData?.InvariantTypeName);
                }
            }
        }

        private void GenericMethodGetAdditionalBackpackAttributesIntoVirtualDevice(IMethodData data)
        {
            if (data == null)
            {
                return;
            }

            // only add these attributes to the virtual device if SCS1 SynchronizeActive is supported, otherwise drag & drop between two subnets won't be allowed.
            if (!IsSecurityClassSyncSupported(data.ConfigObject))
            {
                return;
            }

            // The caller must pass an IDictionary<long, string> under the key "Attributes"; any
            // other value adds nothing.
            var attrs = data.Arguments["Attributes"] as IDictionary<long, string>;
            if (attrs == null)
                return;

            AttributeAccessCode ac = new AttributeAccessCode();
            var attrValue = data.ConfigObject.AttributeAccess.GetAnyAttribute<bool>(DeviceAttributes.DCPSynchronizeSettings, ac, false);
            // The DCPSynchronizeSettings value is stored as its bool text ("True" or "False")
            // under key 1091. If that key is already present, a standard dictionary's Add throws.
            attrs.Add(1091L, attrValue.ToString());
        }

        private bool IsSecurityClassSyncSupported(IConfigBase interfaceSubmodule)
        {
            AttributeAccessCode ac = new AttributeAccessCode();
            // Returns the PnSecurityClass1SyncSupported attribute of the given submodule; the
            // access code is not checked.
            return (bool)interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(DeviceAttributes.PnSecurityClass1SyncSupported, ac, false);
        }
    }
}
