using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Enums;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Facade;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Factories
{
    /// <summary>
    /// Builds import handlers. The CP handler type is chosen from the NodeType stored in the
    /// imported attribute data, not from the live module.
    /// </summary>
    internal class ImportHardwareModuleFactory : IHardwareModuleFactory
    {
        /// <summary>
        /// Node type of a Profibus node.
        /// </summary>
        private const int ProfibusNodeType = 1;

        /// <summary>
        /// Node type of a Profinet IO RT/NRT node.
        /// </summary>
        private const int ProfinetIoRtNrtNodeType = 3;

        /// <summary>
        /// Holds the instance of Abstraction.
        /// </summary>
        private readonly IDictionary<string, IDictionary<string, object>> m_ModuleAttributes;

        /// <summary>
        /// Constructs an instance of ImportHardwareModuleFactory.
        /// </summary>
        /// <param name="moduleAttributes">IPI abstraction instance.</param>
        internal ImportHardwareModuleFactory(IDictionary<string, IDictionary<string, object>> moduleAttributes)
        {
            // The dictionary is kept by reference and is keyed by the generated module attribute
            // name.
            m_ModuleAttributes = moduleAttributes;
        }

        /// <summary>
        /// Creates Hardware module.
        /// </summary>
        /// <param name="module">Module.</param>
        /// <param name="moduleNumber">Module Number.</param>
        /// <param name="handlerType">Handler Type.</param>
        /// <returns>Instance of IHardwareModule.</returns>
        IHardwareModule IHardwareModuleFactory.CreateHardwareModule(IConfigBase module, int moduleNumber, IpiHandlerType handlerType)
        {
            IHardwareModule hardwareModule = null;
            switch (handlerType)
            {
                case IpiHandlerType.Cpu:
                    hardwareModule = CreateCpuModuleHandler(module, moduleNumber);
                    break;
                case IpiHandlerType.Cp:
                    hardwareModule = CreateCpModuleHandler(module, moduleNumber);
                    break;
            }
            return hardwareModule;
        }

        /// <summary>
        /// Creates Cp module handler.
        /// </summary>
        /// <param name="targetProxy">Cp module.</param>
        /// <param name="moduleNumber">Module number of Cp module.</param>
        /// <returns>Instance of IHardwareModule.</returns>
        private IHardwareModule CreateCpModuleHandler(IConfigBase targetProxy, int moduleNumber)
        {
            IHardwareModule cpModule = null;
            IDictionary<string, object> cpModuleData;
            // The name is generated from the module number as it stands, with no minus-one offset.
            var cpModuleName = IpiUtilities.GenerateAttributeName("Cp", moduleNumber);
            // A missing entry leaves cpModule null, so callers receive null.
            if (m_ModuleAttributes.TryGetValue(cpModuleName, out cpModuleData))
            {                
                // The NodeType value must be a boxed int. Indexing throws KeyNotFoundException if
                // the key is absent, and the cast throws InvalidCastException for any other boxed
                // type.
                switch ((int)cpModuleData["NodeType"])
                {
                    case ProfibusNodeType:
                        cpModule = new ProfibusCpHandler(cpModuleName, targetProxy);
                        break;
                    // Any NodeType other than 1 or 3 leaves the result null.
                    case ProfinetIoRtNrtNodeType:
                        cpModule = new ProfinetCpHandler(cpModuleName, targetProxy);
                        break;
                }
            }
            return cpModule;
        }

        /// <summary>
        /// Creates Cpu module handler.
        /// </summary>
        /// <param name="cpuModule">Cpu module.</param>
        /// <param name="moduleNumber">Module number of Cpu module.</param>
        /// <returns>Instance of IHardwareModule.</returns>
        private IHardwareModule CreateCpuModuleHandler(IConfigBase cpuModule, int moduleNumber)
        {
            // A new facade is created for each CPU handler.
            return new CpuHandler(IpiUtilities.GetCpuAttributeName(moduleNumber), cpuModule, (IIpiUtilityFacade)new IpiUtilityFacade());
        }
    }
}
