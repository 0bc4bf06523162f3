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

        /// <summary>The key of the type that the CPU, as the device kind given (the controller or its simulation), has.</summary>
        OmsKeyManagerError GetCpuKey(ICoreObject cpu, OmsKeyType keyType, TargetDeviceType deviceType, out byte[] key);

        /// <summary>The key that every CPU of the family named (e.g. "S71500") has as the device kind given.</summary>
        OmsKeyManagerError GetCpuKey(string cpuFamily, string version, TargetDeviceType deviceType, out byte[] key);
    }
}
