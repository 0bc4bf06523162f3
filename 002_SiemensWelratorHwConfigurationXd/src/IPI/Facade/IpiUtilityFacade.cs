using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Facade
{
    /// <summary>
    /// This class is facade for IPI utility classes.
    /// </summary>
    internal class IpiUtilityFacade : IIpiUtilityFacade
    {
        /// <summary>
        /// Gets the collection of Cpus in a target.
        /// </summary>
        /// <param name="controllerTarget">Hardware device item.</param>
        /// <returns>Cpu Collection.</returns>
        IConfigObjectCollection IIpiUtilityFacade.GetCpusFromControllerTarget(IConfigBase controllerTarget)
        {
            return IpiUtilities.GetCpusFromControllerTarget(controllerTarget);
        }

        /// <summary>
        /// Gets the Communication processors from controller target.
        /// </summary>
        /// <param name="controllerTarget">Parent Device.</param>
        /// <returns>Collection of Cp's</returns>
        IConfigObjectCollection IIpiUtilityFacade.GetCpsFromControllerTarget(IConfigBase controllerTarget)
        {
            return IpiUtilities.GetCpsFromDevice(controllerTarget);
        }

        /// <summary>
        /// Gets the text attribute comment from the config object.
        /// </summary>
        /// <param name="configObject">Hardware device item.</param>
        /// <returns>IPI comment attribute.</returns>
        CoreTextAttribute IIpiUtilityFacade.GetComment(IConfigBase configObject)
        {
            return IpiAttributeUtilities.GetComment(configObject);
        }

        /// <summary>
        /// Gets the invariant type name from the hardware object.
        /// </summary>
        /// <param name="configObject">Hardware device item.</param>
        /// <returns>Invariant type name.</returns>
        string IIpiUtilityFacade.GetInvariantTypeName(IConfigBase configObject)
        {
            return IpiAttributeUtilities.GetInvariantTypeName(configObject);
        }

        /// <summary>
        /// Gets the position number in the case of 4.1 IPI files with vairant types mapping.
        /// </summary>
        /// <param name="configObject">Hardware device item.</param>
        /// <returns>Postion number.</returns>
        string IIpiUtilityFacade.GetPositionNumberMapping(IConfigObject configObject)
        {
            return IpiUtilities.GetPositionNumberMapping(configObject);
        }

        /// <summary>
        /// Gets the name attribute from the configuration object.
        /// </summary>
        /// <param name="configObject">Hardware device item.</param>
        /// <returns>Name attribute.</returns>
        string IIpiUtilityFacade.GetName(IConfigBase configObject)
        {
            return AttributeUtilities.GetName(configObject);
        }

        /// <summary>
        /// Gets the module counts in an IPI file.
        /// </summary>
        /// <param name="configObject">Hardware device item.</param>
        /// <param name="ipiExportConstant">IPI attribute for module count.</param>
        /// <param name="moduleCount">Overall count of modules.</param>
        /// <returns>True if module count attribute is present, False if not.</returns>
        bool IIpiUtilityFacade.TryGetModuleCount(IConfigObject configObject, string ipiExportConstant, out int moduleCount)
        {
            return IpiAttributeUtilities.TryGetModuleCount(configObject, ipiExportConstant, out moduleCount);
        }

        /// <summary>
        /// Gets the module attributes for the collection of module name.
        /// </summary>
        /// <param name="configObject">Hardware device item.</param>
        /// <returns>Dictionary of Module and it's attributes.</returns>
        IDictionary<string, IDictionary<string, object>> IIpiUtilityFacade.GetModuleAttributes(ICoreObject configObject)
        {
            // The result maps each module attribute name to that module's attribute values, which
            // is the shape ImportHardwareModuleFactory expects.
            return IpiUtilities.GetAttributesFromCoreObject(configObject);
        }

        /// <summary>
        /// Generates the Hardware Object from IPI file.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="targetProxy">Target Proxy.</param>
        /// <param name="positionNumber">Position Number.</param>
        /// <param name="cotName">Variant type name.</param>
        /// <returns>Hardware Object instance.</returns>
        IConfigObject IIpiUtilityFacade.CreateHardwareObject(string name, IConfigBase targetProxy, int positionNumber, string cotName)
        {
            // The position number and variant type name are passed through unchanged.
            return IpiUtilities.CreateHardwareObject(name, targetProxy, positionNumber, cotName);
        }

        /// <summary>
        /// Initializes the Elementary DataType Service.
        /// </summary>
        /// <param name="cpu">Cpu.</param>
        /// <param name="subtype">Subtype.</param>
        void IIpiUtilityFacade.IntializePeDataTypeService(IConfigObject cpu, string subtype)
        {
            IpiUtilities.IntializePeDataTypeService(cpu, subtype);
        }

        /// <summary>
        /// Handles special scenario.
        /// </summary>
        /// <param name="container">Container.</param>
        /// <param name="originalPositionNumber">Original position number.</param>
        /// <param name="isCpu">Cpu Flag.</param>
        void IIpiUtilityFacade.HandleSpecialScenarioForCpuAndCp(IConfigBase container, int originalPositionNumber, bool isCpu)
        {
            // Pass isCpu as true for a CPU container and false for a CP container.
            IpiUtilities.HandleSpecialScenarioForCpuAndCp(container, originalPositionNumber, isCpu);
        }

        /// <summary>
        /// Sets the position number for CP proxy.
        /// </summary>
        /// <param name="module">Module.</param>
        /// <param name="interfaceSubmodulesData">Interface submodule Data.</param>
        void IIpiUtilityFacade.SetPositionNumberForProxy(IConfigObject module, IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            IpiUtilities.SetPositionNumberForProxy(module, interfaceSubmodulesData);
        }

        /// <summary>
        /// Gets the Rack config object.
        /// </summary>
        /// <param name="deviceItem">Hardware device item.</param>
        /// <returns>Rack.</returns>
        IConfigBase IIpiUtilityFacade.GetRack(IConfigObject deviceItem)
        {
            return NavigationUtilities.GetRack(deviceItem);
        }

        /// <summary>
        /// Get the modified time from configuration object.
        /// </summary>
        /// <param name="configObject">Configuration Object.</param>
        /// <returns>Modified Time.</returns>
        System.DateTime IIpiUtilityFacade.GetModifiedTime(IConfigBase configObject)
        {
            // This is the only member that returns a value type, so it has no null case of its
            // own.
            return IpiAttributeUtilities.GetModifiedTime(configObject);
        }

        /// <summary>
        /// Gets the Cpu from the device item.
        /// </summary>
        /// <param name="deviceItem">Device Item.</param>
        /// <returns>Cpu Config Object.</returns>
        IConfigObject IIpiUtilityFacade.GetCpu(IConfigBase deviceItem)
        {
            return NavigationUtilities.GetCpu(deviceItem);
        }
    }
}
