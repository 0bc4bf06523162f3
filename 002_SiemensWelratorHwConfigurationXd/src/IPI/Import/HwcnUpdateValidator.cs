using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.IPI;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;
using Siemens.Automation.Basics;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import
{
    /// <summary>
    /// Business logic Validator for HWCN objects. 
    /// <remarks>Validation is performed when importing an Ipi file in managed code and updating an Hwcn Persistent proxy.</remarks>
    /// </summary>
    internal class HwcnUpdateValidator
    {
        /// <summary>
        /// Determines whether [is compatible] [the specified current IPI target obj].
        /// </summary>
        /// <param name="currentIpiTarget">The current IPI target.</param>
        /// <param name="newIpiTarget">The new IPI target.</param>
        /// <returns>
        /// Returns update compatibility status
        /// </returns>
        internal UpdateCompatibility GetIpiFileUpdateCompatibility(ICoreObject currentIpiTarget, ICoreObject newIpiTarget)
        {
            // The imported file supplies module data as a dictionary keyed by module name, while
            // the current target is read as a configuration object.
            IDictionary<string, IDictionary<string, object>> loadModuleData = IpiUtilities.GetAttributesFromCoreObject(newIpiTarget);
            var targetConfigObject = this.GetConfigObject(currentIpiTarget);
            // The CP count is read from the new target, so it bounds how many "Cp" entries are
            // looked up in the loaded data.
            int cpCount = IpiAttributeUtilities.GetCpCount(this.GetConfigObject(newIpiTarget));
            return this.IsCompatibleToUpdate(targetConfigObject, loadModuleData, cpCount);
        }

        /// <summary>
        /// Gets the classic project update compatibility.
        /// </summary>
        /// <param name="currentIpiTarget">The current ipi target.</param>
        /// <param name="allModuleAttributes">All module attributes.</param>
        /// <returns>
        /// Returns update compatibility status
        /// </returns>
        internal UpdateCompatibility GetClassicProjectUpdateCompatibility(ICoreObject currentIpiTarget, IEnumerable<IIpiHwcnNodeAttributes> allModuleAttributes)
        {
            var targetConfigObject = this.GetConfigObject(currentIpiTarget);
            HwcnClassicExporter hwcnClassicExporter = new HwcnClassicExporter();
            // Older-format attributes are converted to the same dictionary shape the import path
            // uses, so both paths share IsCompatibleToUpdate.
            IDictionary<string, IDictionary<string, object>> loadModuleData = hwcnClassicExporter.ProcessModuleDatas(allModuleAttributes);
            int cpCount = ClassicExporterUtilities.GetCpCount(loadModuleData);
            return this.IsCompatibleToUpdate(targetConfigObject, loadModuleData, cpCount);
        }

        /// <summary>
        /// Gets the tia project update compatibility.
        /// </summary>
        /// <param name="currentIpiTarget">The current ipi target.</param>
        /// <param name="newDeviceProxy">The new device proxy.</param>
        /// <returns>
        /// Returns update compatibility status
        /// </returns>
        internal UpdateCompatibility GetTiaProjectUpdateCompatibility(ICoreObject currentIpiTarget, ICoreObject newDeviceProxy)
        {
            var currentTargetConfigObject = this.GetConfigObject(currentIpiTarget);
            var newDeviceProxyConfigObject = this.GetConfigObject(newDeviceProxy);
            // Starts as incompatible; only a passing controller and interface check moves it to
            // Compatible.
            UpdateCompatibility updateStatus = UpdateCompatibility.IncompatibleDifferentType;
            if (IpiUtilities.IsCompatible(currentTargetConfigObject, newDeviceProxyConfigObject)
                && this.IsSubmodulesCompatibleToUpdate(currentTargetConfigObject, newDeviceProxyConfigObject))
            {
                updateStatus = UpdateCompatibility.Compatible;
                var currentTargetCps = IpiUtilities.GetCpsFromDevice(currentTargetConfigObject);
                var newDevice = NavigationUtilities.GetDevice(newDeviceProxyConfigObject);
                // Every CP of the current target must find a compatible CP at the same rack and
                // slot in the new device; one miss makes the whole update incompatible.
                foreach (IConfigBase currentTargetCp in currentTargetCps)
                {
                    // The rack is located by the current CP's rack position, then the CP by its
                    // slot inside that rack.
                    var newCpRack = NavigationUtilities.GetElementByPositionNumber(newDevice, IpiUtilities.GetRackPositionNumberFromDeviceItem(currentTargetCp)) as IConfigBase;
                    int currentCpPostionNumber = AttributeUtilities.GetPositionNumber(currentTargetCp);
                    IConfigObject newCp = NavigationUtilities.GetElementByPositionNumber(newCpRack, currentCpPostionNumber);
                    if (newCp == null || !IpiUtilities.IsCompatible(currentTargetCp, newCp))
                    {
                        return UpdateCompatibility.IncompatibleDifferentType;
                    }
                }
            }

            return updateStatus;
        }

        /// <summary>
        /// Determines whether [is compatible to update] [the specified current IPI target obj].
        /// </summary>
        /// <param name="currentIpiTargetObject">The current IPI target object.</param>
        /// <param name="allModuleData">All module data.</param>
        /// <param name="newCpCount">The new cp count.</param>
        /// <returns>
        /// Returns update Compatibility status
        /// </returns>
        private UpdateCompatibility IsCompatibleToUpdate(IConfigBase currentIpiTargetObject, IDictionary<string, IDictionary<string, object>> allModuleData, int newCpCount)
        {
            // Defaults to incompatible, so a missing rack or controller entry returns without
            // further checks.
            UpdateCompatibility updateStatus = UpdateCompatibility.IncompatibleDifferentType;

            // Despite its name, this returns true when the rack is absent or there is no "Cpu"
            // entry, and that means incompatible.
            if (IsRackAndModuleAvailable(currentIpiTargetObject, allModuleData))
            {
                return updateStatus;
            }

            // The "Cpu" entry is known to exist here, so the indexer in IsCompatableToUpdate does
            // not throw.
            if (this.IsCompatableToUpdate(currentIpiTargetObject, allModuleData))
            {
                updateStatus = UpdateCompatibility.Compatible;

                var currentTargetCps = IpiUtilities.GetCpsFromDevice(currentIpiTargetObject);
                var newCps = this.ExtractCps(allModuleData, newCpCount);

                foreach (IConfigBase targetCp in currentTargetCps)
                {
                    int targetCpSlotNumber = AttributeUtilities.GetPositionNumber(targetCp);
                    int currentRackPositionNumber = IpiUtilities.GetRackPositionNumberFromDeviceItem(targetCp);
                    // Set to false once a matching new CP is found; staying true means the current
                    // CP has no counterpart.
                    bool isNewCpExists = true;
                    foreach (var newCpData in newCps)
                    {
                        var cpAttributes = newCpData.Value;
                        object sourceRackPositionNumber;
                        // Entries that carry a rack position must match both rack and slot;
                        // entries without one are matched on slot alone.
                        if (cpAttributes.TryGetValue("RackPositionNumber", out sourceRackPositionNumber))
                        {
                            if (CheckPositionNumber(targetCpSlotNumber, cpAttributes, currentRackPositionNumber, sourceRackPositionNumber))
                            {
                                if (!IpiUtilities.IsCompatible(targetCp, cpAttributes))
                                {
                                    return UpdateCompatibility.IncompatibleDifferentType;
                                }
                                else
                                {
                                    isNewCpExists = false;
                                }
                            }
                        }
                        else if (targetCpSlotNumber == (int)cpAttributes["PositionNumber"])
                        {
                            if (!IpiUtilities.IsCompatible(targetCp, cpAttributes))
                            {
                                return UpdateCompatibility.IncompatibleDifferentType;
                            }

                            isNewCpExists = false;
                        }
                    }

                    if (isNewCpExists)
                    {
                        return UpdateCompatibility.IncompatibleDifferentType;
                    }
                }
            }

            return updateStatus;
        }

        /// <summary>
        /// Checks the position number.
        /// </summary>
        /// <param name="cpSlotNumber">The CP slot number.</param>
        /// <param name="cpData">The CP data.</param>
        /// <param name="currentRackPositionNumber">The current rack position number.</param>
        /// <param name="sourceRackPositionNumber">The source rack position number.</param>
        /// <returns>Returns</returns>
        private static bool CheckPositionNumber(int cpSlotNumber, IDictionary<string, object> cpData, int currentRackPositionNumber, object sourceRackPositionNumber)
        {
            // Both casts need boxed int values; another numeric type throws InvalidCastException.
            return cpSlotNumber == (int)cpData["PositionNumber"] && currentRackPositionNumber == (int)sourceRackPositionNumber;
        }

        /// <summary>
        /// Determines whether [is rack and module available] [the specified current ipi target object].
        /// </summary>
        /// <param name="currentIpiTargetObject">The current ipi target object.</param>
        /// <param name="allModuleData">All module data.</param>
        /// <returns>
        /// Returns a boolean value whether rack and module available
        /// </returns>
        private static bool IsRackAndModuleAvailable(IConfigBase currentIpiTargetObject, IDictionary<string, IDictionary<string, object>> allModuleData)
        {
            // True means a required part is missing, not that it is available.
            return NavigationUtilities.GetRack(currentIpiTargetObject) == null || !allModuleData.ContainsKey("Cpu");
        }

        /// <summary>
        /// Determines whether [is compatable to update] [the specified current ipi target object].
        /// </summary>
        /// <param name="currentIpiTargetObject">The current ipi target object.</param>
        /// <param name="allModuleData">All module data.</param>
        /// <returns>Returns bool</returns>
        private bool IsCompatableToUpdate(IConfigBase currentIpiTargetObject, IDictionary<string, IDictionary<string, object>> allModuleData)
        {
            return IpiUtilities.IsCompatible(currentIpiTargetObject, allModuleData["Cpu"]) && this.IsSubmodulesCompatibleToUpdate(currentIpiTargetObject, allModuleData);
        }

        /// <summary>
        /// Determines whether [is sub modules compatible to update] [the specified current ipi target object].
        /// </summary>
        /// <param name="currentIpiTargetObject">The current ipi target object.</param>
        /// <param name="newDeviceProxyObject">The new device proxy object.</param>
        /// <returns>
        /// Returns bool value
        /// </returns>
        private bool IsSubmodulesCompatibleToUpdate(IConfigBase currentIpiTargetObject, IConfigBase newDeviceProxyObject)
        {
            var mpiDpInterfaces = IpiUtilities.GetMpiDpInterfaceSubmodules(currentIpiTargetObject);
            foreach (var mpiDpInterface in mpiDpInterfaces)
            {
                int positionNumber = AttributeUtilities.GetPositionNumber(mpiDpInterface);
                // The node is read before the null check for the interface match, so the lookup
                // runs even when it is unused.
                IConfigBase mpiDpNode = NavigationUtilities.GetFirstNode(mpiDpInterface);
                IConfigObject correspondingCPUDevice = NavigationUtilities.GetElementByPositionNumber(newDeviceProxyObject, positionNumber);
                if (correspondingCPUDevice == null)
                {
                    return false;
                }

                IConfigBase correspondingMpiDpNode = NavigationUtilities.GetFirstNode(correspondingCPUDevice);
                string alternativeNodeTypes = IpiAttributeUtilities.GetNodeAlternativeTypes(correspondingMpiDpNode);
                // A missing node on either side counts as incompatible.
                if (mpiDpNode == null || correspondingMpiDpNode == null)
                {
                    return false;
                }

                // Rejects only the generic MPI+DP proxy interface whose node type matches the new
                // interface's alternative types.
                if (AttributeUtilities.GetNodeType(mpiDpNode) == IpiUtilities.MatchNodeAlternativeWithNodetype(alternativeNodeTypes)
                    && mpiDpInterface.ConfigObjectType.Name.Equals("IPIProxyDevice\\ProxyCPU\\ProxyMPI+DP\\6ES7XXX_XXXXX_XXXX_MPI+DP_1.0"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether [is sub modules compatible to update] [the specified current ipi target object].
        /// </summary>
        /// <param name="currentIpiTargetObject">The current ipi target object.</param>
        /// <param name="allModuleData">All module data.</param>
        /// <returns>Returns</returns>
        private bool IsSubmodulesCompatibleToUpdate(IConfigBase currentIpiTargetObject, IDictionary<string, IDictionary<string, object>> allModuleData)
        {
            var mpiDpInterfaces = IpiUtilities.GetMpiDpInterfaceSubmodules(currentIpiTargetObject);
            var subModuleData = GetSubmoduleData(allModuleData);
            foreach (var mpiDpInterface in mpiDpInterfaces)
            {
                int positionNumber = AttributeUtilities.GetPositionNumber(mpiDpInterface);
                IConfigBase mpiDpNode = NavigationUtilities.GetFirstNode(mpiDpInterface);
                var alternativeNodeTypes = string.Empty;
                // An empty dictionary comes back when no submodule has this position, so
                // alternativeNodeTypes stays empty.
                var subModuleConfigData = GetSubModuleDataByPositionNumber(subModuleData, positionNumber);
                if (subModuleConfigData.TryGetValue("NodeAlternativeTypes", out var nodeAlternativeTypes))
                {
                    alternativeNodeTypes = nodeAlternativeTypes.ToString();
                }

                if (mpiDpNode == null)
                {
                    return false;
                }

                if (AttributeUtilities.GetNodeType(mpiDpNode) == IpiUtilities.MatchNodeAlternativeWithNodetype(alternativeNodeTypes)
                    && mpiDpInterface.ConfigObjectType.Name.Equals("IPIProxyDevice\\ProxyCPU\\ProxyMPI+DP\\6ES7XXX_XXXXX_XXXX_MPI+DP_1.0"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Extracts the cps.
        /// </summary>
        /// <param name="allModuleData">All module data.</param>
        /// <param name="cpCount">The cp count.</param>
        /// <returns>Returns</returns>
        private IDictionary<string, IDictionary<string, object>> ExtractCps(IDictionary<string, IDictionary<string, object>> allModuleData, int cpCount)
        {
            IDictionary<string, IDictionary<string, object>> cps = new Dictionary<string, IDictionary<string, object>>();
            for (int i = 1; i <= cpCount; i++)
            {
                string cpName = IpiUtilities.GenerateAttributeName("Cp", i);
                IDictionary<string, object> cpModuleData;
                if (allModuleData.TryGetValue(cpName, out cpModuleData))
                {
                    cps.Add(cpName, cpModuleData);
                }
            }

            return cps;
        }

        /// <summary>
        /// Gets the sub module data.
        /// </summary>
        /// <param name="allModuleData">All module data.</param>
        /// <returns>Returns</returns>
        private IDictionary<string, IDictionary<string, object>> GetSubmoduleData(IDictionary<string, IDictionary<string, object>> allModuleData)
        {
            IDictionary<string, IDictionary<string, object>> subModuleData = new Dictionary<string, IDictionary<string, object>>();
            foreach (var module in allModuleData)
            {
                // Only submodules whose parent is the "Cpu" entry are kept.
                if (module.Value.ContainsKey("ParentModuleName") && module.Value["ParentModuleName"].ToString().Equals("Cpu"))
                {
                    subModuleData.Add(module);
                }
            }

            return subModuleData;
        }

        /// <summary>
        /// Gets the sub module data by position number.
        /// </summary>
        /// <param name="subModuleData">The sub module data.</param>
        /// <param name="positionNumber">The position number.</param>
        /// <returns>Returns</returns>
        private IDictionary<string, object> GetSubModuleDataByPositionNumber(IDictionary<string, IDictionary<string, object>> subModuleData, int positionNumber)
        {
            foreach (var subModule in subModuleData)
            {
                // Throws if an entry lacks "PositionNumber"; the first match wins when positions
                // repeat.
                if ((int)subModule.Value["PositionNumber"] == positionNumber)
                {
                    return subModule.Value;
                }
            }

            // Returned instead of null so callers can call TryGetValue without a null check.
            return new Dictionary<string, object>(0);
        }

        private IConfigBase GetConfigObject(ICoreObject currentIpiTarget)
        {
            // The facade is loaded through the working context's DLC manager, so the target must
            // provide an IWorkingContextProvider core service.
            var rootDlc = ((currentIpiTarget.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider).WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade);
            return rootDlc.GetConfigObject(currentIpiTarget);       
        }
    }
}
