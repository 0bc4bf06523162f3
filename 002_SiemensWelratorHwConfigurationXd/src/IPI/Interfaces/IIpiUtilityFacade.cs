/*
 * Gathers the proxy helper operations: finding CPUs, CPs, the rack or the CPU from targets and
 * device items; reading a name, comment, type name, position mapping, module count, attributes or
 * modified time; and creating and positioning proxy hardware objects.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces
{
    internal interface IIpiUtilityFacade
    {
        IConfigObjectCollection GetCpusFromControllerTarget(IConfigBase controllerTarget);
        
        IConfigObjectCollection GetCpsFromControllerTarget(IConfigBase controllerTarget);
        
        CoreTextAttribute GetComment(IConfigBase configObject);
        
        string GetInvariantTypeName(IConfigBase configObject);
        
        string GetPositionNumberMapping(IConfigObject configObject);
        
        string GetName(IConfigBase configObject);
        
        /// <summary>
        /// Uses the Try pattern: the bool result says whether a count was found, and the string
        /// names which count to read.
        /// </summary>
        bool TryGetModuleCount(IConfigObject configObject, string ipiExportConstant, out int moduleCount);
        
        /// <summary>
        /// Returns attributes grouped in two levels, an outer key mapped to an inner name-to-value
        /// map, which is the same shape IHardwareModule.IntializeModuleAttributes takes.
        /// </summary>
        IDictionary<string, IDictionary<string, object>> GetModuleAttributes(ICoreObject configObject);
        
        IConfigObject CreateHardwareObject(string name, IConfigBase targetProxy,
            int positionNumber, string cotName);

        IConfigBase GetRack(IConfigObject deviceItem);

        void IntializePeDataTypeService(IConfigObject cpu, string subtype);
        
        /// <summary>
        /// isCpu defaults to false, so calls that omit it run the non-CPU case.
        /// </summary>
        void HandleSpecialScenarioForCpuAndCp(IConfigBase container, int originalPositionNumber, bool isCpu = false);
        
        void SetPositionNumberForProxy(IConfigObject module,
            IList<IDictionary<string, object>> interfaceSubmodulesData);

        DateTime GetModifiedTime(IConfigBase configObject);

        IConfigObject GetCpu(IConfigBase deviceItem);
    }
}
