using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
    /// <summary>
    /// Reads the send clock of a CPU for the isochronous mode data block: the send clock factor (TDC)
    /// and the controller application cycle factor (CACF), the two CPU attributes that the upload of
    /// that block writes back (see IsochronUploadHelper).
    /// </summary>
    internal class IsoSendClockFacade
    {
        /// <summary>Factor of 31.25 us steps; 32 (1 ms) when the CPU has none.</summary>
        private const long c_DefaultSendClockFactor = 32L;

        private const int c_DefaultCacf = 1;

        public long GetSendClockFactor(ICoreObject cpu)
        {
            IConfigObject cpuConfigObject = (IConfigObject)cpu.GetConfigObject();
            return cpuConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", new AttributeAccessCode(), c_DefaultSendClockFactor);
        }

        public int GetCACF(ICoreObject cpu)
        {
            IConfigObject cpuConfigObject = (IConfigObject)cpu.GetConfigObject();
            return cpuConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIsoCacf", new AttributeAccessCode(), c_DefaultCacf);
        }
    }
}
