using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PvcHelpers;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>
    /// The ACF that switches the operating mode of a PROFINET interface (IO controller, I-device, coupler ...):
    /// it hands the edit of the property page, the finalize of an upload, import or migration and the exchange of
    /// the object to the derived ACF, and lets it load the ACFs of the mode once the object's ACFs are loaded.
    /// </summary>
    public abstract class AcfPnSwitchIFModeBase : AcfBase
    {
        private static readonly string[] s_EditModes = { "PropertyPage", "EmbeddedPropertyPage", "SelectedProperties" };

        /// <summary>The dialog of the interface's property pages in a device mode.</summary>
        protected const string s_iDeviceDialogName = "PN_Device_Dialog";

        private const EngineeringSystemStates s_FinalizeStates =
            EngineeringSystemStates.Upload | EngineeringSystemStates.Import | EngineeringSystemStates.Migration;

        protected AcfPnSwitchIFModeBase(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>The facade of the interface's configuration.</summary>
        protected IHwcnBasicsFacade HwcnBasicsFacade => ConfigObject?.HwcnBasicsFacade;

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            IBaseActions actions = mgr.BaseActions;
            if (actions != null)
            {
                actions.RegisterForEditAction(s_EditModes, OnEditInit);
                actions.FinalizeInit += OnFinalizeInit;
                actions.ExchangeInit += OnExchangeInit;
            }
            RegisterAcfsLoaded(mgr);
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            IBaseActions actions = mgr?.BaseActions;
            if (actions != null)
            {
                actions.UnregisterForEditAction(s_EditModes, OnEditInit);
                actions.FinalizeInit -= OnFinalizeInit;
                actions.ExchangeInit -= OnExchangeInit;
            }
            base.PrepareRemove(mgr);
        }

        /// <summary>Has the derived ACF hear of the loaded ACFs where its mode needs them.</summary>
        protected abstract void RegisterAcfsLoaded(IAcfManager mgr);

        /// <summary>Stops the handler from hearing of the loaded ACFs of the manager.</summary>
        protected void UnregisterAcfsLoaded(IAcfManager mgr, AcfsLoadedEventHandler handler)
        {
            if (mgr != null)
            {
                mgr.AcfsLoaded -= handler;
            }
        }

        /// <summary>The page extensions of the interface's property view, as its ACFs give them ("GetPnIOIFPvcExtension"); null without any.</summary>
        protected static IEnumerable<IPvcPageExtension> GetPvcExtensions(IConfigBase interfaceSubmodule)
        {
            IMethodData methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPnIOIFPvcExtension";
            interfaceSubmodule.BaseActions.CallMethod(methodData);
            return methodData.Arguments["PvcPageExtensionList"] as IEnumerable<IPvcPageExtension>;
        }

        /// <summary>
        /// Has the controller interface of the device interface (the one its IO system is of) add the ACFs it gives
        /// its IO devices ("AddAcfsToInterfaceOnIOAssignmentOrLoad"); nothing without a controller.
        /// </summary>
        protected static void AddAcfsToDeviceInterfaceOnIOAssignmentOrLoad(IConfigBase deviceInterface)
        {
            IConfigObject controllerInterface = deviceInterface == null ? null : Utilities.NavigationUtilities.GetControllerInterfaceOfDeviceInterface(deviceInterface);
            if (controllerInterface == null)
            {
                return;
            }
            IMethodData methodData = controllerInterface.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "AddAcfsToInterfaceOnIOAssignmentOrLoad";
            methodData.Arguments["IoDeviceInterfaceSubmodule"] = deviceInterface;
            controllerInterface.BaseActions.CallMethod(methodData);
        }

        /// <summary>Whether the interface is capable of a shared I-device and hosts the I-device.</summary>
        protected static bool IsIDeviceSharedAccessCapableAndHostingIDevice(IConfigBase interfaceSubmodule)
        {
            var submodule = PNFunctions.IDevice.SharedIDevice.DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            return submodule != null && submodule.IsSharedIDeviceCapable && submodule.IsHostingIDevice;
        }

        /// <summary>Method "IsInterfaceSubmoduleIDeviceShareCapable": whether the interface is capable of a shared I-device and hosts it.</summary>
        protected static void GenericMethodIsInterfaceSubmoduleIDeviceShareCapable(IMethodData methodData)
        {
            methodData.ReturnValue = IsIDeviceSharedAccessCapableAndHostingIDevice(methodData.ConfigObject);
        }

        /// <summary>Loads what the interface's current operating mode needs.</summary>
        protected virtual void RefreshOperatingMode(IConfigBase interfaceSubmodule)
        {
        }

        /// <summary>The ACFs the interface loads as client extensions in its operating mode; none by default.</summary>
        protected virtual List<AcfAttribute> AcfIDeviceClientExtensions(IConfigBase pnInterface)
        {
            return new List<AcfAttribute>();
        }

        /// <summary>Loads the client extension ACFs of <see cref="AcfIDeviceClientExtensions"/> on the interface.</summary>
        protected void LoadAcfClientExtensions(IConfigBase interfaceSubmodule)
        {
            foreach (AcfAttribute acf in AcfIDeviceClientExtensions(interfaceSubmodule))
            {
                AcfUtility.AddAcf(interfaceSubmodule, acf);
            }
        }

        /// <summary>Removes the client extension ACFs of <see cref="AcfIDeviceClientExtensions"/> from the interface.</summary>
        protected void UnLoadAcfClientExtensions(IConfigBase interfaceSubmodule)
        {
            foreach (AcfAttribute acf in AcfIDeviceClientExtensions(interfaceSubmodule))
            {
                AcfUtility.RemoveAcf(interfaceSubmodule, acf);
            }
        }

        protected abstract void ChangeOperatingMode(PnIoOperatingMode newOperatingMode, PnIoOperatingMode oldOperatingMode,
            List<PnIoOperatingMode> supportedOperatingModes, IConfigBase interfaceSubmodule, bool createdDuringUndo);

        /// <summary>Step 1000 of an edit of the interface's property page.</summary>
        protected abstract void EditPrepare(int sequenceNumber, IActionData data);

        /// <summary>Step 9000 of the finalize of an upload, import or migration.</summary>
        protected virtual void FinalizeUploadImportMigration(int step, IActionData data)
        {
        }

        protected virtual void PrintMain(int step, IActionData data)
        {
        }

        /// <summary>The exchange of the interface; the derived ACF handles its modes, the base has nothing to add.</summary>
        protected virtual void ProcessExchangeAction(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
        {
        }

        private void OnEditInit(object sender, ActionInitEventArgs eventArgs)
        {
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        private void OnFinalizeInit(object sender, ActionInitEventArgs eventArgs)
        {
            IHwcnBasicsFacade facade = eventArgs.ActionData?.CurrentObject?.HwcnBasicsFacade;
            if (facade != null && (facade.EngineeringSystemState & s_FinalizeStates) != 0)
            {
                eventArgs.ActionManager.RegisterForStep(9000, FinalizeUploadImportMigration);
            }
        }

        private void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            ProcessExchangeAction(eventArgs.ActionData as IExchangeActionData, eventArgs.ActionManager);
        }
    }
}
