namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
    /// <summary>
    /// One row of the power usage of a station: a plugged module, its slot and the power it
    /// feeds into (positive) or takes from (negative) the backplane bus, as display texts.
    /// </summary>
    internal class PowerUsageItem
    {
        /// <summary>
        /// The module's type name, or the summary caption for the summary row.
        /// </summary>
        public string Module { get; set; }

        /// <summary>
        /// The module's slot; empty for the summary row.
        /// </summary>
        public string Slot { get; set; }

        /// <summary>
        /// The supplied power minus the consumed power, in watts.
        /// </summary>
        public string PowerConsumption { get; set; }

        /// <summary>
        /// Whether the power segment of the row takes more power than is fed into it.
        /// </summary>
        public bool IsOutOfRange { get; set; }
    }
}
