using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ConsistencyCheck
{
    /// <summary>What the supervision manager (process diagnostics) tells of a CPU: how many supervisions it has.</summary>
    public interface ISupervisionInfo
    {
        int GetSupervisionCount(ICoreObject cpu);
    }
}
