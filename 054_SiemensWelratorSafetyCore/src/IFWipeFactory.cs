/*
 * Creates a CPU wipe object, and a runtime group wipe tied to one F-CPU.
 */
namespace Siemens.Welrator.Safety.Core
{
    using Siemens.Welrator.Safety.Interface.FOM;

    internal interface IFWipeFactory
    {
        IFWipe CreateFWipe();

        IRuntimegroupWipe CreateRuntimegroupWipe(IFCpu fCpu);
    }
}
