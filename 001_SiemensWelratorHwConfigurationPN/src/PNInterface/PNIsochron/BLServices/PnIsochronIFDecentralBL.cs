using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase;
using LE = Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using PnIsoBLPC = Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.PnIsochronBaseBLC;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron.BLServices
{
    /// <summary>
    /// BusinessLogic Service class that handles all BLProperties and dependencies of a PnIsochronDecentralItem
    /// </summary>
    internal class PnIsochronIFDecentralBL : PnIsochronBLBase
    {
        /// <summary>
        /// protected Constructor
        /// </summary>
        /// <param name="blServiceName">name of the BLService</param>
        /// <param name="interfaceSubmodule">Configuration object of the item that this instance is created for</param>
        protected PnIsochronIFDecentralBL(string blServiceName, IConfigBase interfaceSubmodule)
            : base(blServiceName, interfaceSubmodule)
        {
        }

        /// <summary>
        /// protected Constructor
        /// </summary>
        /// <param name="blServiceName">name of the BLService</param>
        /// <param name="interfaceSubmodule">Core object of the item that this instance is created for</param>
        protected PnIsochronIFDecentralBL(String blServiceName, ICoreObject interfaceSubmodule)
            : base(blServiceName, interfaceSubmodule)
        {
        }

        /// <summary>
        /// Register the property which does not contain dependencies for this BL
        /// </summary>
        /// <param name="blPropertyName"></param>
        protected override void BLPropertyRegistrationRequest(String blPropertyName)
        {
            // Properties are registered lazily by name. Names not listed here fall to the default
            // branch and are not registered by this class.
            switch (blPropertyName)
            {
                case PnIsoBLPC.IsoSendclockPName:
                    // Sendclock is the only property registered with a validator. The others here
                    // are getters only with a null setter.
                    BehaviorManager.RegisterBLProperty<Decimal, PnIsoBLPC.SendclockBLPCheck>(PnIsoBLPC.IsoSendclockPName, ValidateSendclockBLP, GetSendclockBLP, null, false, false, BaseBehaviorInterfaceType);
                    break;

                case PnIsoBLPC.SubnetPName:
                    BehaviorManager.RegisterBLProperty<ICoreObject>(PnIsoBLPC.SubnetPName, GetSubnetBLP, null, false, false, BaseBehaviorInterfaceType);
                    break;

                case PnIsoBLPC.NumberOfSyncDomainPName:
                    BehaviorManager.RegisterBLProperty<int>(PnIsoBLPC.NumberOfSyncDomainPName, GetNumberOfSyncDomainBLP, null, false, false, BaseBehaviorInterfaceType);
                    break;

                case PnIsoBLPC.DeviceNamePName:
                    BehaviorManager.RegisterBLProperty<String>(PnIsoBLPC.DeviceNamePName, GetDeviceNameBLP, null, false, false, BaseBehaviorInterfaceType);
                    break;

                case PnIsoBLPC.InterfaceNamePName:
                    BehaviorManager.RegisterBLProperty<String>(PnIsoBLPC.InterfaceNamePName, GetInterfaceNameBLP, null, false, false, BaseBehaviorInterfaceType);
                    break;

                case PnIsoBLPC.ControllerNamePName:
                    BehaviorManager.RegisterBLProperty<String>(PnIsoBLPC.ControllerNamePName, GetControllerNameBLP, null, false, false, BaseBehaviorInterfaceType);
                    break;

                case PnIsoBLPC.IsOBSettingsAtCPUPName:
                    BehaviorManager.RegisterBLProperty<Boolean>(PnIsoBLPC.IsOBSettingsAtCPUPName, GetIsOBSettingsAtCPUBLP, null, false, false, BaseBehaviorInterfaceType);
                    break;

                case PnIsoBLPC.IsochronInterruptsSectionOfCPUPName:
                    BehaviorManager.RegisterBLProperty<String>(
                        PnIsoBLPC.IsochronInterruptsSectionOfCPUPName,
                        GetIsochronSectionOfCPUBLP,
                        null,
                        false,
                        false,
                        BaseBehaviorInterfaceType);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Register the related linked BLService that are dependent on this BLServie.
        /// </summary>
        /// <param name="linkedBLServiceKey"></param>
        /// <param name="linkedBLServiceName"></param>
        protected override void LinkedBLServiceRegistrationRequest(String linkedBLServiceKey, String linkedBLServiceName)
        {
            // Each isochronous module with a BL extension gets a dependency, so a change of
            // PnIsochron on this interface propagates to the module's ClockSyncMode.
            LE.ContextRelatedObjectsBase relatedIsochronModules = new IsochronModules(CoreObject);
            foreach (ICoreObject isochronitem in GeneralUtilities.GetDefaultRuntimeElementsWithBLExtension(CoreObject, relatedIsochronModules))
            {
                IBLService linkedBLService = GenerateLinkedBLService(isochronitem);
                RegisterBLPropertyDependency(GetBLProperty<Boolean>(PnIsoBLPC.PnIsochronPName), linkedBLService.GetBLProperty<Boolean>(PnIsoBLPC.ClockSyncModePName));
            }
        }

        /// <summary>
        /// Create a new BLService object of the specific type
        /// </summary>
        /// <param name="subObject">Sub object of this object for which the BLService is to be generated</param>
        /// <returns>BLService specific to this</returns>
        protected override IBLService GenerateLinkedBLService(ICoreObject subObject)
        {
            // Every linked module is served by a PnIsochronItemBL service.
            return GetLinkedBLService(subObject, PnIsoBLPC.BLServiceNames.PnIsochronItemBL, null, false);
        }

        // -------------------------------------
        // private helpers
        /// <summary>
        /// provides the number of the domain in which the subable configObject is placed
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private int GetNumberOfSyncDomainBLP(AttributeAccessCode code)
        {
            // When no sync domain exists the result is 0 with NotExisting, so callers must check
            // the code rather than the number.
            IConfigBase subnet = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)ConfigObject);
            if (subnet == null)
            {
                code.Set(AttributeAccessCode.AccessCode.NotExisting);
                return (0);
            }

            string subnetName = AttributeUtilities.GetName((IConfigObject)subnet);
            return (DomainManagementUtility.GetNumberOfDomain(subnet, subnetName));
        }

        /// <summary>
        /// Provides the subnet where the device is placed in.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private ICoreObject GetSubnetBLP(AttributeAccessCode code)
        {
            // The subnet is reached through the PROFINET connector node. Both a missing node and a
            // node without a subnet report NotExisting.
            ICoreObject node = NavigationUtilities.GetNode(
                ConfigObject.HwcnBasicsFacade,
                ConfigObject.CoreObject,
                NavigationUtilities.ConnectorClassID.I_PROFINET);

            if (node == null)
            {
                code.Set(AttributeAccessCode.AccessCode.NotExisting);
                return null;
            }

            ICoreObject subnetCoreObject = NavigationUtilities.GetSubnet(node);
            if (subnetCoreObject == null)
            {
                code.Set(AttributeAccessCode.AccessCode.NotExisting);
                return null;
            }

            return (subnetCoreObject);
        }

        /// <summary>
        /// Returns the device Name of the device where this PN interface submodule is plugged in.
        /// </summary>
        /// <param name="code"></param>
        /// <returns>String</returns>
        private String GetDeviceNameBLP(AttributeAccessCode code)
        {
            // The device name is taken from the container the interface submodule is plugged into.
            return (AttributeUtilities.GetName(ConfigObject.CoreObject.GetLinkedObject(DeviceItemData.Container)));
        }

        private String GetInterfaceNameBLP(AttributeAccessCode code)
        {
            return (AttributeUtilities.GetName(ConfigObject.CoreObject));
        }

        /// <summary>
        /// Provides whether the isochronous OB settings are available at the CPU
        /// </summary>
        /// <param name="code"></param>
        /// <returns>bool</returns>
        private Boolean GetIsOBSettingsAtCPUBLP(AttributeAccessCode code)
        {
            // The controller is resolved through the ControllerObject BL property, which receives
            // the same code.
            IConfigBase controllerConfig = GetBLProperty<IConfigBase>(PnIsoBLPC.ControllerObjectPName).GetProperty(code);
            if (controllerConfig == null)
            {
                code.Set(AttributeAccessCode.AccessCode.NotExisting);
                return (false);
            }

            ((IConfigObject)controllerConfig).AttributeAccess.GetAnyAttribute<UInt32>("DPMasterSystemIdOB61", code, 0u);
            return (code.IsOkay);
        }

        /// <summary>
        /// Provides the name of the isochronous interrupt section of the CPU
        /// </summary>
        /// <param name="code"></param>
        /// <returns>String</returns>
        private String GetIsochronSectionOfCPUBLP(AttributeAccessCode code)
        {
            // On a missing controller the empty string is returned without setting NotExisting
            // here. Any status comes only from the ControllerObject lookup.
            IConfigBase controllerConfig = GetBLProperty<IConfigBase>(PnIsoBLPC.ControllerObjectPName).GetProperty(code);
            if (controllerConfig == null)
            {
                return String.Empty;
            }

            return ((IConfigObject)controllerConfig).AttributeAccess.GetAnyAttribute<String>("IsochronInterruptsSection", code, String.Empty);
        }

        /// <summary>
        /// Checks if the IsochronActivated is changeable by checking the IsoModeDecentralSupported value
        /// </summary>
        /// <param name="value">value of the checkbox</param>
        /// <returns>IsochronActivatedBLPCheck showing if the BLProperty can be changed</returns>
        protected override PnIsoBLPC.IsochronActivatedBLPCheck ValidateIsochronActivatedBLP(bool value)
        {
            // Turning isochronous mode off is always allowed. Only activation is checked below.
            if (value == false)
            {
                return (PnIsoBLPC.IsochronActivatedBLPCheck.Okay);
            }

            IConfigBase controllerObject = GetBLProperty<IConfigBase>(PnIsoBLPC.ControllerObjectPName).PropertyValue;
            if (controllerObject == null)
            {
                // Without a controller there is nothing to check against, so activation is not
                // blocked.
                return PnIsoBLPC.IsochronActivatedBLPCheck.Okay;
            }

            //Check WithIoSharing
            if (SharedDeviceUtility.GetSharedAccess(this.CoreObject) == AttributeValues.SharedIoAssignment.WithIoSharing
                && value == true)
            {
                return PnIsoBLPC.IsochronActivatedBLPCheck.WithIoSharing;
            }

            //Check NonProgrammableTarget
            if (controllerObject.CoreObject.GetObjectType().FullName == "Siemens.Welrator.HwConfiguration.Model.NonProgrammableTargetData")
            {
                bool isIsoModeDecentralSupported;
                // The flag is read from the controller interface that belongs to this device
                // interface, not from the controller itself.
                CoreAttributeAccess.GetAttribute<bool>(
                  NavigationUtilities.GetControllerInterfaceOfDeviceInterface(this.CoreObject),
                  "IsoModeDecentralSupported",
                  "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData",
                  out isIsoModeDecentralSupported,
                  false,
                  true);

                // When this read yields false, activation is refused for the non-programmable
                // target.
                if (isIsoModeDecentralSupported == false)
                {
                    return PnIsoBLPC.IsochronActivatedBLPCheck.NotProgrammable;
                }
            }

            return (PnIsoBLPC.IsochronActivatedBLPCheck.Okay);
        }

        /// <summary>
        /// Gets Sendclock of device
        /// </summary>
        /// <param name="code"></param>
        /// <returns>decimal representing the sendclock</returns>
        protected override Decimal GetSendclockBLP(AttributeAccessCode code)
        {
            IConfigBase controllerObject = NavigationUtilities.GetControllerOfDevice((IConfigObject)ConfigObject);
            if (controllerObject == null)
            {
                return 0;
            }

            // The Int64 factor is narrowed to int before scaling by 0.03125, so a factor of 32
            // gives 1.0 and 4 gives 0.125. A missing attribute yields factor 0 and thus 0.
            return ((Decimal)(int)((IConfigObject)controllerObject).AttributeAccess.GetAnyAttribute<Int64>("PnIoSendClockFactor", code, 0L) *
                0.03125m);
        }

        /// <summary>
        /// Gets the AppCycleFactor of configObject
        /// </summary>
        /// <param name="code"></param>
        /// <returns>Float representing the AppCycle</returns>
        protected override float GetAppCycleBLP(AttributeAccessCode code)
        {
            return PnIsochronUtilities.GetAppCycleFromDeviceInterface(this.ConfigObject);
        }

        /// <summary>
        /// Gets the ti_to_time_base value from the CPU
        /// </summary>
        /// <param name="code"></param>
        /// <returns>ti_to_time_base as decimal</returns>
        protected override Decimal GetTiToBaseBLP(AttributeAccessCode code)
        {
            // The raw time base is divided by 1,000,000, so 2,000,000 becomes 2.
            return ((Decimal)GeneralUtilities.GetTiToTimeBase((IConfigObject)ConfigObject) / 1000000m);
        }

        /// <summary>
        /// Gets the MC_TiToModeTaskName value from the CPU
        /// </summary>
        /// <param name="code"></param>
        /// <returns>Time errorreaction value (OB number) as String</returns>
        protected override String GetMC_TiToModeTaskBLP(AttributeAccessCode code)
        {
            // The CPU is the container of the controller interface, so a missing interface also
            // means no CPU.
            IConfigObject parentCpu = NavigationUtilities.GetControllerInterfaceOfDeviceInterface((IConfigObject)ConfigObject);
            IConfigObject cpuObject = (parentCpu == null) ? null : NavigationUtilities.GetContainer(parentCpu);
            // The resource text is the fallback both when no CPU is found and when the CPU lacks
            // "MC_TiToModeTask".
            String res = Utility.GetResourceString("Heading_FromOB");
            if (cpuObject != null)
            {
                res = cpuObject.AttributeAccess.GetAnyAttribute<String>("MC_TiToModeTask", code, res);
            }

            return (res);
        }

        /// <summary>
        /// Gets the IConfigObject of the controller the object is placed in
        /// </summary>
        /// <param name="code"></param>
        /// <returns>IConfigObject of the controller</returns>
        protected override IConfigBase GetControllerObjectBLP(AttributeAccessCode code)
        {
            // A null code is replaced by a local one so the Set calls below cannot throw. The
            // caller then receives no status.
            if (code == null)
            {
                code = new AttributeAccessCode();
            }

            ICoreObject controllerInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(ConfigObject.CoreObject);
            if (controllerInterface == null)
            {
                code.Set(AttributeAccessCode.AccessCode.NotExisting);
                return null;
            }

            // A controller interface without a container is treated the same as a missing
            // interface.
            ICoreObject controllerObject = NavigationUtilities.GetContainer(controllerInterface);
            if (controllerObject == null)
            {
                code.Set(AttributeAccessCode.AccessCode.NotExisting);
                return null;
            }

            // The caller receives the configuration object wrapping the container, not the core
            // object.
            return ConfigObject.HwcnBasicsFacade.GetConfigObject(controllerObject);
        }

        /// <summary>
        /// Gets the name of the controller the object is placed in
        /// </summary>
        /// <param name="code"></param>
        /// <returns>name of the controller</returns>
        protected override String GetControllerNameBLP(AttributeAccessCode code)
        {
            // A null code is replaced by a local one so the status calls below cannot throw.
            if (code == null)
            {
                code = new AttributeAccessCode();
            }

            IConfigBase controllerConfigObj = GetBLProperty<IConfigBase>(PnIsoBLPC.ControllerObjectPName).GetProperty(code);
            if (controllerConfigObj == null)
            {
                // A missing controller yields null, while a controller without a name yields the
                // empty-string default.
                code.Set(AttributeAccessCode.AccessCode.NotExisting);
                return null;
            }

            return ((IConfigObject)controllerConfigObj).AttributeAccess.GetAnyAttribute<String>("Name", code, string.Empty);
        }
    }
}
