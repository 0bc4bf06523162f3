using System;
using Siemens.Welrator.Safety.Interface.Security;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Provides access to the failsafe program password stored on the device.
    /// </summary>
    public interface IFOnlinePasswordUtilities : IDisposable
    {
        /// <summary>
        /// With useCacheIfPossible true, a cached result may be used instead of a new device read.
        /// </summary>
        bool DeviceHasFProgramPassword(bool useCacheIfPossible = true);

        IPassword GetFProgramPasswordFromDevice(bool useCacheIfPossible = true);

        /// <summary>
        /// Returns false when the password cannot be read; the out value is then not usable.
        /// </summary>
        bool TryGetFProgramPasswordFromDevice(out IPassword fProgramPasswordFromDevice, bool useCacheIfPossible = true);
    }
}
