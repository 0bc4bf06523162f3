namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// This interface provides a basic value axis of XYTrendView and YT Chart for all HMI clients.
    /// </summary>
    public interface IHmiValueAxis : IHmiObject, ICachedObject
    {
        /// <summary>
        /// The id of the axis (the object's, which is also its cache key).
        /// </summary>
        new Guid Id { get; }

        /// <summary>
        /// Gets or sets the axis range start.
        /// </summary>
        double AxisStart { get; set; }

        /// <summary>
        /// Gets or sets the axis range end.
        /// </summary>
        double AxisEnd { get; set; }

        /// <summary>
        /// Gets or sets the axis help line.
        /// </summary>
        double AxisHlpLine { get; set; }

        /// <summary>
        /// Gets or sets the axis tick interval.
        /// </summary>
        double AxisTickInterval { get; set; }

        /// <summary>
        /// Gets or sets the axis scale color.
        /// </summary>
        ComplexColor AxisScaleColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether show the axis help line.
        /// </summary>
        bool ShowAxisHlpLine { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether show the scale.
        /// </summary>
        bool ShowAxisScale { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether show the axis label.
        /// </summary>
        bool ShowAxisLabel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether show the axis grid line.
        /// </summary>
        bool ShowAxisGridline { get; set; }

        /// <summary>
        /// Gets or sets the sort index of the y-axis.
        /// </summary>
        int SortIndex { get; set; }

        /// <summary>
        /// Gets the max number of YAxes.
        /// </summary>
        int MaxNumOfYAxes { get; }

        /// <summary>
        /// Gets property name.
        /// In case of duplicated name, must be resolved to an unique name.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <returns>Any string which can describe the property.</returns>
        string GetLocalizedPropertyName(string name);
    }
}
