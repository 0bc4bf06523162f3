namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// Y value axis Manager interface.
    /// </summary>
    public interface IYValueAxisManager : IHmiObjects
    {
        /// <summary>
        /// Converts the changed property to a string.
        /// </summary>
        /// <param name="axis">The changed Y value axis.</param>
        /// <returns>The changed property string.</returns>
        string GetChangedPropertyString(IHmiYValueAxis axis);

        /// <summary>
        /// Gets the maximum number of y Axes.
        /// </summary>
        /// <param name="proxy">Proxy to access the chart.</param>
        /// <returns>Maximum of y axes.</returns>
        int GetMaxNumOfYAxes(IPropertyAccess proxy);
    }
}
