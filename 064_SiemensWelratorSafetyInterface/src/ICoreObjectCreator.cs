/*
 * Creates runtime group info on a CPU under a given name; the returned group can then receive a
 * shared data block communication.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    public interface ICoreObjectCreator
    {
        IFRuntimegroup CreateCoreRuntimegroupInfo(IFCpu cpu, string runtimegroupName);

        IFRuntimegroupCommunication AddRuntimegroupCommunication(IFRuntimegroup runtimegroup, IFSharedDataBlock communicationDb);
    }
}
