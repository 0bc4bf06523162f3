/*
 * Wraps an IO system's config object in a ProfinetIsoIOSystem, and can reject those that do not
 * run isochronously.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Isochron;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>Makes the isochronous view of a PROFINET IO system.</summary>
    internal class ProfinetIsoIOSystemFactory : IIsoIOSystemFactory
    {
        public IIsoIOSystem CreateIsoIoSystem(ICoreObject ioSystem, bool isochronousOnly)
        {
            IConfigObject ioSystemConfig = ioSystem?.GetConfigObject();
            if (ioSystemConfig == null)
            {
                return null;
            }

            ProfinetIsoIOSystem isoIoSystem = new ProfinetIsoIOSystem(ioSystemConfig);
            // With isochronousOnly false the view is returned even when isochronous mode is off.
            // With true, a disabled IO system gives null, so callers can skip it.
            return isochronousOnly && !isoIoSystem.IsIsochronEnabled() ? null : isoIoSystem;
        }
    }
}
