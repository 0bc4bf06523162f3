using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ConsistencyCheck
{
    /// <summary>What the energy service tells of a CPU: how many energy objects it has (after <see cref="Init"/> with the CPU).</summary>
    public interface IEnergyObjectsInfo
    {
        void Init(ObjectId cpuId);

        int Count { get; }
    }
}
