namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// This interface provides a y value axis of XYTrendView and YT Chart for all HMI clients.
    /// </summary>
    public interface IHmiYValueAxis : IHmiValueAxis
    {
        /// <summary>
        /// Gets or sets the value axis Side.
        /// </summary>
        ValueAxisSide AxisSide { get; set; }
    }
}
