namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule;
    using System.Collections.Generic;

    /// <summary>
    /// The lean method provider implementation for PnDxLean.
    /// </summary>
    internal class PnDxLeanMethodProvider : DlcBase, ILeanMethodProvider
    {
        /// <summary>
        /// The LeanBL method data name for prepare check consistency if.
        /// </summary>
        private const string LeanBLMethodDataNamePrepareCheckConsistency = "PrepareCheckConsistency";

        /// <summary>
        /// The LeanBL method data name for prepare check consistency for a device.
        /// </summary>
        private const string LeanBLMethodDataNamePrepareCheckConsistencyDevice = "PrepareCheckConsistencyDevice";

        /// <summary>
        /// The LeanBL method data name for prepare check consistency for a module.
        /// </summary>
        private const string LeanBLMethodDataNamePrepareCheckConsistencyModule = "PrepareCheckConsistencyModule";

        /// <summary>
        /// The LeanBL method data name for prepare check consistency for a submodule.
        /// </summary>
        private const string LeanBLMethodDataNamePrepareCheckConsistencySubmodule = "PrepareCheckConsistencySubmodule";

        #region ILeanMethodProvider Members

        /// <summary>
        /// Execute a Lean method.
        /// </summary>
        /// <param name="context"> The context for the provider.</param>
        /// <param name="methodData"> The data to execute LeanMethod.</param>
        /// <returns><b>true</b> if the LeanBL method identified by name has been executed successfully;
        /// otherwise <b>false</b>.</returns>
        bool ILeanMethodProvider.TryExecute(ILeanProviderContext context, IMethodData methodData)
        {
            // Dispatch is by method name; the four prepare names form a chain in which interface
            // calls device, device calls module, and module calls submodule.
            switch (methodData.Name)
            {
                case LeanBLMethodDataNamePrepareCheckConsistency:
                    return this.PrepareCheckConsistencyIfImpl(methodData);
                case LeanBLMethodDataNamePrepareCheckConsistencyDevice:
                    return this.PrepareCheckConsistencyDeviceImpl(methodData);
                case LeanBLMethodDataNamePrepareCheckConsistencyModule:
                    return this.PrepareCheckConsistencyModuleImpl(methodData);
                case LeanBLMethodDataNamePrepareCheckConsistencySubmodule:
                    return this.PrepareCheckConsistencySubmoduleImpl(methodData);
                case "CheckExistsCorruptDirectDataExchange":
                    return this.CheckExistsCorruptDirectDataExchange(methodData);
            }

            // Unknown names return false so the caller can try other providers.
            return false;
        }

        #endregion

        #region IDlc Members

        /// <summary>
        /// Called during the cloning process of a DLC hierarchy.
        /// </summary>
        /// <param name="workingContext">Clone needs the running context</param>
        /// <returns>The cloned instance of ILeanMethodProvider</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // The clone carries no state; it only needs to be attached to the given working
            // context.
            var clone = new PnDxLeanMethodProvider();
            ((IDlc)clone).Attach(workingContext);
            return clone;
        }

        #endregion

        /// <summary>
        /// Executes the prepare check if consistency implementation.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <returns>True if success false otherwise.</returns>
        private bool PrepareCheckConsistencyIfImpl(IMethodData methodData)
        {
            var submodule = (ILeanConfigObject)methodData.ConfigObject;
            var multicastSupport = GetMulticastSupport(methodData, methodData.Name);
            // A null handle means this method already ran for this object within the current
            // multicast, so the work is skipped and false is returned to stop repeated processing.
            using (var singleCallHandle = multicastSupport.CreateSingleCallHandle(this, submodule, LeanBLMethodDataNamePrepareCheckConsistency, methodData))
            {
                if (null != singleCallHandle)
                {
                    // The refresh, the virtual-device propagation and the IO system check run only
                    // when the interface has direct data exchange; without it the call still
                    // returns true.
                    if (PnDxUtility.ExistsDirectDataExchange((IConfigBase)submodule))
                    {
                        var data = ((IConfigBase)submodule).HwcnBasicsFacade.CreateMethodData();
                        // The data refresh on the interface runs before anything is propagated, so
                        // the device, module and submodule steps below see current exchange data.
                        data.Name = "PnDxRefreshCytatoAndSlcData";
                        data.Arguments["SyncDomain"] = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)submodule);
                        submodule.CallMethodLean(data);

                        var device = methodData.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                        device.Name = "PrepareCheckConsistencyDevice";
                        // The same multicast support is handed down to every level; each level
                        // fetches it again and reads a missing entry as an error.
                        device.Arguments.Add("LeanBL_MulticastSupport", multicastSupport);
                        this.PropagatePrepareCheckConsistencyToVirtualDevices(device, submodule);
                        // The arguments are cleared once propagation ends, so the method data no
                        // longer holds the multicast support.
                        device.Arguments.Clear();
                        // The IO systems are checked only after every virtual device has gone
                        // through its own preparation.
                        PnDxUtility.CheckAllIOSystems(submodule);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Propagates the prepare check consistency to virtual devices.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        private void PropagatePrepareCheckConsistencyToVirtualDevices(IMethodData methodData, IConfigBase interfaceSubmodule)
        {
            // Only virtual devices that resolve to a lean config object are called; the others are
            // skipped without error.
            foreach (ICoreObject virtualDxDevice in PnDxUtility.GetVirtualDxDevices(interfaceSubmodule.CoreObject, null))
            {
                ILeanConfigObject leanVirtualDxDevice = interfaceSubmodule.HwcnBasicsFacade.GetLeanConfigObject(virtualDxDevice);
                if (null != leanVirtualDxDevice)
                {
                    leanVirtualDxDevice.CallMethodLean(methodData);
                }
            }
        }

        /// <summary>
        /// Executes the prepare check consistency device implementation.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <returns>True if success false otherwise.</returns>
        private bool PrepareCheckConsistencyDeviceImpl(IMethodData methodData)
        {
            var device = (ILeanConfigObject)methodData.ConfigObject;
            var multicastSupport = GetMulticastSupport(methodData, methodData.Name);
            using (var singleCallHandle = multicastSupport.CreateSingleCallHandle(this, device, LeanBLMethodDataNamePrepareCheckConsistencyDevice, methodData))
            {
                if (null != singleCallHandle)
                {
                    // Station numbers are resolved before modules are visited, so a device whose
                    // number clashes gets a new one before its children are prepared.
                    this.CheckPnStationNumbers(device);
                    var module = methodData.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                    module.Name = LeanBLMethodDataNamePrepareCheckConsistencyModule;
                    module.Arguments.Add("LeanBL_MulticastSupport", multicastSupport);
                    this.PropagatePrepareCheckConsistencyToVirtualModules(module, device);
                    module.Arguments.Clear();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the PN station numbers.
        /// </summary>
        /// <param name="virtualDevice">The virtual device.</param>
        private void CheckPnStationNumbers(IConfigBase virtualDevice)
        {
            List<int> pnStationNumbers = PnDxUtility.GetIoDevicePnStationNumbers(virtualDevice);
            int pnStationNumber = PnDxUtility.GetVirtualDevicePnStationNumber(virtualDevice);

            // A new number is made only when the virtual device's number is already used by an IO
            // device; the full list of used numbers is passed on so the new one can avoid all of
            // them. For example, with used numbers 1, 2 and 5 and a virtual device numbered 2, a
            // new number is created, while a virtual device numbered 3 keeps its number.
            if (pnStationNumbers.Contains(pnStationNumber))
            {
                PnDxUtility.CreateNewStationNumber(virtualDevice, pnStationNumbers);
            }            
        }

        /// <summary>
        /// Propagates the prepare check consistency to virtual modules.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <param name="virtualDevice">The virtual device.</param>
        private void PropagatePrepareCheckConsistencyToVirtualModules(IMethodData methodData, IConfigObject virtualDevice)
        {
            // Every virtual module is cast straight to ILeanConfigObject, so a module without a
            // lean implementation throws an invalid cast exception instead of being skipped.
            foreach (IConfigObject module in NavigationUtilities.GetVirtualModules(virtualDevice))
            {
                ((ILeanConfigObject)((IConfigBase)module)).CallMethodLean(methodData);
            }
        }

        /// <summary>
        /// Executes the prepare check consistency module implementation.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <returns>True if success false otherwise.</returns>
        private bool PrepareCheckConsistencyModuleImpl(IMethodData methodData)
        {
            var module = (ILeanConfigObject)methodData.ConfigObject;
            var multicastSupport = GetMulticastSupport(methodData, methodData.Name);
            using (var singleCallHandle = multicastSupport.CreateSingleCallHandle(this, module, LeanBLMethodDataNamePrepareCheckConsistencyModule, methodData))
            {
                if (null != singleCallHandle)
                {
                    var submodule = methodData.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                    submodule.Name = LeanBLMethodDataNamePrepareCheckConsistencySubmodule;
                    submodule.Arguments.Add("LeanBL_MulticastSupport", multicastSupport);
                    // The submodule method data carries the same multicast support as the module
                    // call, so the single-call guard covers the whole descent.
                    this.PropagatePrepareCheckConsistencyToVirtualSubmodule(submodule, module);
                    submodule.Arguments.Clear();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Propagates the prepare check consistency to virtual submodule.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <param name="virtualModule">The virtual module.</param>
        private void PropagatePrepareCheckConsistencyToVirtualSubmodule(IMethodData methodData, IConfigObject virtualModule)
        {
            // Null entries in the device item collection are skipped; the others are cast to
            // ILeanConfigObject without a check.
            foreach (IConfigBase submodule in virtualModule.LinkAccess.GetObjectCollection((int)Siemens.Welrator.HwConfiguration.Model.DeviceItemData.DeviceItems))
            {
                if (null != submodule)
                {
                    ((ILeanConfigObject)submodule).CallMethodLean(methodData);
                }
            }
        }

        /// <summary>
        /// Executes the prepare check consistency submodule implementation.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <returns>True if the LeanBL can handle methodData otherwise false.</returns>
        private bool PrepareCheckConsistencySubmoduleImpl(IMethodData methodData)
        {
            var submodule = (ILeanConfigObject)methodData.ConfigObject;
            var multicastSupport = GetMulticastSupport(methodData, methodData.Name);
            using (var singleCallHandle = multicastSupport.CreateSingleCallHandle(this, submodule, LeanBLMethodDataNamePrepareCheckConsistencySubmodule, methodData))
            {
                if (null != singleCallHandle)
                {
                    // Transfer module relations are cleaned up only for DX transfer modules; other
                    // submodules return true without doing anything.
                    if (PnDxUtility.IsPnDxTransferModule(submodule))
                    {
                        var relationContainer = new TransferModuleRelationWrapperContainer(submodule);
                        relationContainer.CleanUpRelations();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the multicast support.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <param name="methodDataName">Name of the method data.</param>
        /// <returns>The IMulticastSupport interface.</returns>
        /// <exception cref="System.ArgumentException">If the parameter is missing.</exception>
        private static IMulticastSupport GetMulticastSupport(IMethodData methodData, string methodDataName)
        {
            // The argument is read with the indexer and cast, so a missing entry shows up as null
            // and raises the ArgumentException below, naming the method that was called.
            var multicastSupport = (IMulticastSupport)methodData.Arguments["LeanBL_MulticastSupport"];
            if (null == multicastSupport)
            {
                throw new ArgumentException("Argument \"LeanBL_MulticastSupport\" is missing for method " + methodDataName);
            }

            return multicastSupport;
        }

        /// <summary>
        /// Determines whether there exists corrupt direct data exchange.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <returns>True if the sender head module was given and the result was stored in the return value; otherwise false.</returns>
        private bool CheckExistsCorruptDirectDataExchange(IMethodData methodData)
        {
            // A missing argument, or one that is not an ICoreObject, returns false and leaves
            // ReturnValue untouched.
            ICoreObject senderDDXHeadModule = methodData.Arguments["SenderDDXHeadModule"] as ICoreObject;
            if (senderDDXHeadModule == null)
            {
                return false;
            }

            // The result is returned through ReturnValue; the bool only says whether the check was
            // made, not whether a corrupt exchange exists.
            methodData.ReturnValue = PnDxUtility.ExistsOnlySenderSide(senderDDXHeadModule);
            return true;
        }
    }
}
