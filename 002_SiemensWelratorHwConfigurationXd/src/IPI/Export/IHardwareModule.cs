using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// One exported hardware module, with its attribute map and child modules forming a tree.
    /// </summary>
    internal interface IHardwareModule
    {
        IDictionary<string, object> ModuleAttributes { get; }

        IList<IHardwareModule> Childs { get; }

        IConfigBase SourceToExport { get; }

        /// <summary>
        /// Fills ModuleAttributes from SourceToExport.
        /// </summary>
        void ExportModuleAttributes();

        /// <summary>
        /// moduleData maps a module key to that module's attribute name/value map.
        /// </summary>
        void IntializeModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleData);

        /// <summary>
        /// UpdateModuleAttributes for update feature in ipi.
        /// </summary>
        /// <param name="moduleData">moduleData for attributes update.</param>
        /// <param name="updateBusAddress">Whether the bus address attributes are updated.</param>
        void UpdateModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleData, bool updateBusAddress);
    }
}
