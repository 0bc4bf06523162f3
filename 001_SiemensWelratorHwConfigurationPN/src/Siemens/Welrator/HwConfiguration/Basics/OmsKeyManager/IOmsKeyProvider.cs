using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager
{
    /// <summary>
    /// Gives the keys of a CPU (by key type) that its passwords and data are protected with; false
    /// where the CPU has no such key.
    /// </summary>
    public interface IOmsKeyProvider
    {
        bool GetCpuKey(ICoreObject cpu, OmsKeyType keyType, out byte[] key);
    }
}
