using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager
{
    /// <summary>
    /// Gives the keys of a CPU (by key type) that its passwords and data are protected with.
    /// </summary>
    public interface IOmsKeyProvider
    {
        /// <summary>The key of the type asked for that the CPU has; gives the type of the key found.</summary>
        OmsKeyType GetCpuKey(ICoreObject cpu, OmsKeyType keyType, out byte[] key);

        /// <summary>The key of the type asked for of the CPU family that an OMS vendor and family key string name (as a
        /// project version string holds them); gives the type of the key found.</summary>
        OmsKeyType GetCpuKey(string omsVendor, string cpuFamilyKey, OmsKeyType keyType, out byte[] key);

        /// <summary>The key of the type that the CPU, as the device kind given (the controller or its simulation), has.</summary>
        OmsKeyManagerError GetCpuKey(ICoreObject cpu, OmsKeyType keyType, TargetDeviceType deviceType, out byte[] key);

        /// <summary>The key that every CPU of the family named (e.g. "S71500") has as the device kind given.</summary>
        OmsKeyManagerError GetCpuKey(string cpuFamily, string version, TargetDeviceType deviceType, out byte[] key);
    }
}
