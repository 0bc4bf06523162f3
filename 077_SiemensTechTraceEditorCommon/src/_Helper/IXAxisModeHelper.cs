using Siemens.TechTrace.Editor.Interfaces.Presentation;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Methods for checking an <see cref="XAxisMode"/>.
    /// </summary>
    interface IXAxisModeHelper
    {
        /// <summary>
        /// Gets the next <see cref="XAxisMode"/> for the given mode..
        /// </summary>
        /// <param name="xAxisMode">The <see cref="xAxisMode"/> which defines which new mode shall be used.</param>
        /// <returns>The new <see cref="XAxisMode"/>.</returns>
        XAxisMode GetNextXAxisMode(XAxisMode xAxisMode);

        /// <summary>
        /// Determines whether the <see cref="XAxisMode"/> is based on a time axis.
        /// </summary>
        /// <param name="xAxisMode">The <see cref="XAxisMode"/>.</param>
        /// <returns><c>true</c> if <see cref="XAxisMode"/> is based on a time axis, <c>false</c> otherwise.</returns>
        bool IsTimeBasedMode(XAxisMode xAxisMode);

        /// <summary>
        /// Determines whether the mode is a activated <see cref="XAxisMode"/>.
        /// </summary>
        /// <param name="xAxisMode">The <see cref="XAxisMode"/>.</param>
        /// <returns><c>true</c> if the <see cref="XAxisMode"/> is a real cycle type, <c>false</c> otherwise.</returns>
        bool IsCycleMode(XAxisMode xAxisMode);

        /// <summary>
        /// Determines whether only the <see cref="xValues"/> shall be changed.
        /// </summary>
        /// <param name="currentXAxisMode">The current <see cref="XAxisMode"/>.</param>
        /// <param name="targetXAxisMode">The target <see cref="XAxisMode"/>.</param>
        /// <returns><c>true</c> if only <see cref="xValues"/> shall be changed, <c>false</c> otherwise.</returns>
        bool IsCycleToTime(XAxisMode currentXAxisMode, XAxisMode targetXAxisMode);

        /// <summary>
        /// Determines whether whole <see cref="PhysicalTracePresentationModel"/> shall be changed. This means, that timesetpoints shall not exist anymore.
        /// </summary>
        /// <param name="currentXAxisMode">The current <see cref="XAxisMode"/>.</param>
        /// <param name="targetXAxisMode">The target <see cref="XAxisMode"/>.</param>
        /// <returns><c>true</c> if whole <see cref="PhysicalTracePresentationModel"/> shall be changed, <c>false</c> otherwise.</returns>
        bool IsTimeToCycle(XAxisMode currentXAxisMode, XAxisMode targetXAxisMode);
    }
}
