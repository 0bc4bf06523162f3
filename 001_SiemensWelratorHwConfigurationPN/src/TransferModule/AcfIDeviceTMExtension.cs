/*
 * Extends an IDevice configuration object with transfer-module behaviour. InitAcf hooks three
 * handlers: a multicast method that offers a "TM" communication type, an attribute-changed handler
 * that resets internal ident numbers of virtual objects, and a consistency check. It also loads a
 * command router and registers a loaded command target for five address-mapping commands.
 * PrepareRemove undoes these registrations in the same form, so the two calls belong together for
 * the same manager. The consistency check walks transfer submodules and their relations and
 * reports each target whose interface is not among the controller's devices.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    [Acf("AcfIDeviceTMExtension", 12, 0, 0, 0)]
    public class AcfIDeviceTMExtension : AcfSingletonBase
    {
        /// <summary>
        /// Routing level passed to the command router when the transfer module command target is
        /// registered.
        /// </summary>
        private const CommandRoutingLevel TransferModuleRoutingLevel = (CommandRoutingLevel)400;
        /// <summary>
        /// Return code set on the checked object once for each unreachable transfer target that the
        /// consistency check finds.
        /// </summary>
        private const ActionReturnCode UnreachableRelationReturnCode = (ActionReturnCode)2;

        /// <summary>
        /// Router obtained in InitAcf. It is null before initialization and after PrepareRemove,
        /// and that null state is what lets InitAcf load and register again.
        /// </summary>
        private ICommandRouter m_CommandRouter;
        /// <summary>
        /// Command target registered with the router. It is cleared on unregistration, so a second
        /// UnregisterCommandTarget call makes no router call.
        /// </summary>
        private ICommandTarget m_CommandTarget;

        public AcfIDeviceTMExtension(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                return;
            }

            base.InitAcf(mgr);
            // Each registration here has a matching unregistration in PrepareRemove with the same
            // name, priority and delegate. Changing one side without the other leaves a handler
            // attached.
            mgr.BaseActions.RegisterMulticastMethod("ProvideCommunicationTypeIfItsCase", 0,
                                                       GenericMethod_ProvideCommunicationTypeIfItsCase);
            mgr.Events.RegisterAttributeChanged("PnIDeviceUseCustomSubModuleIdentNumber", OnAttributeChangePnIdeviceUseCustomSubslotIdentNumbers);
            mgr.BaseActions.RegisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);

            // Only the first InitAcf after construction or after PrepareRemove loads the router
            // and registers the target, so repeated initialization does not register the target
            // twice.
            if (m_CommandRouter == null)
            {
                m_CommandRouter = mgr.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
                RegisterCommandTarget(mgr.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager);
            }
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
            {
                return;
            }

            base.PrepareRemove(mgr);
            mgr.BaseActions.UnregisterMulticastMethod("ProvideCommunicationTypeIfItsCase", 0, GenericMethod_ProvideCommunicationTypeIfItsCase);
            mgr.Events.UnregisterAttributeChanged("PnIDeviceUseCustomSubModuleIdentNumber", OnAttributeChangePnIdeviceUseCustomSubslotIdentNumbers);
            mgr.BaseActions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);
            // The command target is unregistered from the router and the router reference is dropped.
            UnregisterCommandTarget();
        }

        public void RegisterCommandTarget(IDlcManager dlcMan)
        {
            if (dlcMan == null)
            {
                throw new ArgumentNullException("dlcMan");
            }

            string[] commandIds = new string[]
            {
                "Hwcn.AddressMapping.AMCreateCommand",
                "Hwcn.AddressMapping.AMDeleteCommand",
                "Hwcn.AddressMapping.AMGetMetaInfoDetailsDialogNameCommand",
                "Hwcn.AddressMapping.AMGetCustomCommunicationDialogXmlCommand",
                "Hwcn.AddressMapping.AMPostChangeTypeCommand"
            };
            m_CommandTarget = dlcMan.Load("Siemens.Simatic.HwConfiguration.PNFunctions.TransferModule.TransferModuleCommandTarget") as ICommandTarget;
            // Requires m_CommandRouter to be set, which InitAcf does just before calling this
            // method.
            m_CommandRouter.RegisterCommandTarget(TransferModuleRoutingLevel, m_CommandTarget, commandIds);
        }

        public void UnregisterCommandTarget()
        {
            // Skipping the call when either reference is missing lets this run even if
            // registration never happened. The router reference is dropped in every case.
            if (m_CommandRouter != null && m_CommandTarget != null)
            {
                m_CommandRouter.UnregisterCommandTarget(m_CommandTarget);
                m_CommandTarget = null;
            }
            m_CommandRouter = null;
        }

        /// <summary>
        /// Answers the multicast query. When bit 0 of PnIoRouterCapabilities is set and the virtual
        /// module or submodule is absent or not a transfer area, it adds a communication type under
        /// key 20 and returns true. When the bit is clear it returns false. When the bit is set but
        /// the other conditions fail, ReturnValue is left untouched.
        /// </summary>
        private void GenericMethod_ProvideCommunicationTypeIfItsCase(IMethodData data)
        {
            // this method will always be called by HCo to check if there is a dynamic communication
            // type for a configObject in the AM dialog so we have to check if we are the one who is
            // responsible in a special case
            if ((data.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoRouterCapabilities",
                 new AttributeAccessCode(), 0) & 1) != 0)
            {
                var communicationTypes = data.Arguments["CommunicationTypes"] as IDictionary<int, CommunicationClientData>;
                IConfigBase virtModOrSubmod = data.Arguments["VirtualModuleOrSubmodule"] as IConfigBase;
                if ((virtModOrSubmod == null ||
                     IDeviceUtility.GetIoType(virtModOrSubmod) != AttributeValues.IoType.TransferArea)
                    && (communicationTypes != null))
                {
                    CommunicationClientData tmData = new CommunicationClientData();
                    tmData.Type = 20;
                    tmData.Icon = null;
                    tmData.TypeName = new MultiLanguageString("TM");
                    tmData.ConfigObjectType = data.ConfigObject.HwcnBasicsFacade.GetCompatibleConfigObjectType("IDevice\\MDD_Virtual_PnSubmodule_1.0");
                    // An IDictionary throws on a duplicate key, so this expects no earlier entry
                    // under key 20.
                    communicationTypes.Add(20, tmData);
                    data.ReturnValue = true;
                }
            }
            else
            {
                data.ReturnValue = false;
            }
        }

        /// <summary>
        /// Ignores changes replayed by undo. When the previous value was true, the internal ident
        /// numbers of the virtual objects are reset. The PVC dirty flag is set for every change
        /// that is not an undo.
        /// </summary>
        private void OnAttributeChangePnIdeviceUseCustomSubslotIdentNumbers(object sender, ConfigObjectEventArgs configObjectEventArgs)
        {
            if (configObjectEventArgs.CreatedDuringUndo)
            {
                return;
            }

            ObjectChangedEventArgs changedEventArgs = configObjectEventArgs as ObjectChangedEventArgs;
            // OldValue is unboxed to bool, so when it is not null it must hold a bool.
            if (changedEventArgs != null && changedEventArgs.OldValue != null && (bool)changedEventArgs.OldValue)
            {
                SetPnIdentNumbersOnChangedPnIdeviceUseCustomIDs(configObjectEventArgs.ConfigObject);
            }
            AttributeUtilities.SetDirtyFlagForPVCUpdate(configObjectEventArgs.ConfigObject);
        }

        /// <summary>
        /// Gathers either virtual submodules or virtual modules, depending on PnIDeviceUseSubslot,
        /// from both virtual IDevices returned for false and for true. It then sets the matching
        /// internal ident number attribute to -1 on each of them.
        /// </summary>
        private void SetPnIdentNumbersOnChangedPnIdeviceUseCustomIDs(IConfigObject configObject)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool useSubslots = configObject.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceUseSubslot", accessCode.GetNew(), false);

            IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice(configObject, false);
            List<IConfigObject> virtualObjects = useSubslots
                ? NavigationUtilities.GetVirtualSubmodules((IConfigObject)virtualIDevice)
                : NavigationUtilities.GetVirtualModules((IConfigObject)virtualIDevice);

            virtualIDevice = NavigationUtilities.GetVirtualIDevice(configObject, true);
            virtualObjects.AddRange(useSubslots
                ? NavigationUtilities.GetVirtualSubmodules((IConfigObject)virtualIDevice)
                : NavigationUtilities.GetVirtualModules((IConfigObject)virtualIDevice));

            string identNumberAttribute = useSubslots ? "PnSubmoduleIdentNumberInternal" : "PnModuleIdentNumberInternal";
            foreach (IConfigObject virtualObject in virtualObjects)
            {
                virtualObject.AttributeAccess.SetAnyAttribute<long>(identNumberAttribute, -1L);
            }
        }

        /// <summary>
        /// Collects the unreachable targets first and reports them only if the method data is an
        /// ICheckConsistencyMethodData; otherwise the result is discarded.
        /// </summary>
        private void MethodCheckConsistency(IMethodData methoddata)
        {
            TransferModuleUtils transferModuleUtils = new TransferModuleUtils();
            Dictionary<IConfigObject, IConfigObject> unreachableTargets = new Dictionary<IConfigObject, IConfigObject>();
            IConfigObjectCollection devicesOfController = null;

            foreach (IConfigObject transferSubmodule in transferModuleUtils.GetVirtualTransferSubmodulesFromModule(methoddata.ConfigObject.LinkAccess.ParentObject))
            {
                foreach (IConfigObject transferRelation in transferModuleUtils.GetTransferRelations(transferSubmodule))
                {
                    IConfigObject targetObject = transferRelation.LinkAccess.GetLinkedObject((int)DeviceItemData.TransferredIOData);
                    // The controller's devices are fetched once, on the first relation, and not at
                    // all when there are no relations.
                    if (devicesOfController == null)
                    {
                        devicesOfController = NavigationUtilities.GetDevicesOfController(methoddata.ConfigObject);
                    }
                    // A target reached through several relations is recorded once, together with
                    // the first relation found for it.
                    if (!devicesOfController.Contains(GetInterfaceConfigObjectOfIoVirtModule(targetObject.ConfigObject))
                        && !unreachableTargets.ContainsKey(targetObject))
                    {
                        unreachableTargets.Add(targetObject, transferRelation);
                    }
                }
            }

            ICheckConsistencyMethodData checkData = methoddata as ICheckConsistencyMethodData;
            if (checkData == null)
            {
                return;
            }

            // Each unreachable target yields one feedback message naming the target, the
            // relation's parent and the target's head module, plus a return code on the checked
            // object.
            foreach (KeyValuePair<IConfigObject, IConfigObject> unreachableTarget in unreachableTargets)
            {
                object[] messageArguments = new object[3];
                messageArguments[0] = AttributeUtilities.GetName(unreachableTarget.Key);
                messageArguments[1] = AttributeUtilities.GetName((IConfigObject)unreachableTarget.Value.LinkAccess.ParentObject);
                messageArguments[2] = AttributeUtilities.GetName(NavigationUtilities.GetHeadmodule(unreachableTarget.Key));
                TransferModuleHelperFunctions.SetFeedbackMessage(checkData, "MSG_TARGET_RELATION_NOT_REACHABLE", messageArguments);
                checkData.SetReturnCode(methoddata.ConfigObject, UnreachableRelationReturnCode);
            }
        }

        /// <summary>
        /// Prefers the interface submodule under the module's head module and falls back to the
        /// IDevice interface submodule when that lookup yields null.
        /// </summary>
        private IConfigBase GetInterfaceConfigObjectOfIoVirtModule(IConfigObject ioVirtModule)
        {
            return NavigationUtilities.GetInterfaceSubmodule(NavigationUtilities.GetHeadmodule(ioVirtModule))
                   ?? IDeviceUtility.GetInterfaceSubmodule(ioVirtModule.ConfigObject);
        }
    }
}
