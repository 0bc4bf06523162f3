/*
 * Creates a hardware module handler from a configuration object, its module number and whether the
 * handler is of the CPU or the CP kind.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Enums;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces
{
    internal interface IHardwareModuleFactory
    {
        IHardwareModule CreateHardwareModule(IConfigBase module, int moduleNumber, IpiHandlerType handlerType);
    }
}
