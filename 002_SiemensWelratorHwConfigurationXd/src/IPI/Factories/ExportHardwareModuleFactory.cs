using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Enums;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Facade;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Factories
{
    /// <summary>
    /// Builds export handlers. The CP handler type is chosen from the node found on the live
    /// module.
    /// </summary>
    internal class ExportHardwareModuleFactory : IHardwareModuleFactory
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
        /// Creates HardwareModule.
        /// </summary>
        /// <param name="module">HW Object of the module.</param>
        /// <param name="moduleNumber">Module Number.</param>
        /// <param name="handlerType">Hwcn IPI Handler Type.</param>
        /// <returns>Instance of IHardwareModule.</returns>
        IHardwareModule IHardwareModuleFactory.CreateHardwareModule(IConfigBase module, int moduleNumber, IpiHandlerType handlerType)
        {
            IHardwareModule hardwareModule = null;
            // Any handler type other than Cpu or Cp falls through, and null is returned.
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
        /// Creats Cpu IHardwareModule.
        /// </summary>
        /// <param name="cpuModule">Cpu Module.</param>
        /// <param name="moduleNumber">Module Number.</param>
        /// <returns>Instance of CpuHandler as IHardwareModule.</returns>
        private IHardwareModule CreateCpuModuleHandler(IConfigBase cpuModule, int moduleNumber)
        {
            string attributeName = GetCpuAttributeName(moduleNumber);
            return new CpuHandler(attributeName, cpuModule);
        }

        /// <summary>
        /// Gets the attribute name for the Cpu Handler.
        /// </summary>
        /// <param name="moduleNumber">Module Number.</param>
        /// <returns>Attribute name for Cpu Handler.</returns>
        private string GetCpuAttributeName(int moduleNumber)
        {
            // The first CPU gets the plain name "Cpu". Later CPUs get a generated name from the
            // number minus one, so module 3 uses index 2.
            if (moduleNumber == 1)
                return "Cpu";
            return IpiUtilities.GenerateAttributeName("Cpu", moduleNumber - 1);
        }

        /// <summary>
        /// Creates Cp IHardwareModule.
        /// </summary>
        /// <param name="cpModule">Cp Module.</param>
        /// <param name="moduleNumber">Module Number.</param>
        /// <returns>Instance of either ProfibusCpHandler or ProfinetCpHandler.</returns>
        private IHardwareModule CreateCpModuleHandler(IConfigBase cpModule, int moduleNumber)
        {
            // The Profibus check comes first, so a module with both node types gets a Profibus
            // handler.
            if (NavigationUtilities.GetNode(cpModule.ConfigObject, ProfibusNodeType) != null)
            {
                return new ProfibusCpHandler("Cp", moduleNumber, cpModule);
            }
            else if (NavigationUtilities.GetNode(cpModule.ConfigObject, ProfinetIoRtNrtNodeType) != null)
            {
                return new ProfinetCpHandler("Cp", moduleNumber, cpModule);
            }
            // Null is returned when the module has neither node type, and callers must handle it.
            return null;
        }
    }
}
