using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    /// <summary>
    ///     License which simulates the StopRunning case.
    /// </summary>
    internal class StopRunningLicense : SimulationLicenseBase
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        public StopRunningLicense() : base(LicensingResult.StopRunning)
        {
        }
    }
}
