using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Debug.DOLExternal
{
    /// <summary>
    /// Defines get or set commands for some debug measurement properties.
    /// </summary>
    [PublicUse]
    public interface IDebugMeasurement
    {
        /// <summary>
        /// Gets or sets the maximum number of measurements.
        /// </summary>
        /// <value>
        /// The maximum number of measurements.
        /// </value>
        uint MaxNumberOfMeasurements { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [overwrite on maximum number of measurements (wrap around)].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [overwrite on maximum number of measurements]; otherwise, <c>false</c>.
        /// </value>
        bool OverwriteOnMaxNumberOfMeasurements { get; set; }
    }
}
