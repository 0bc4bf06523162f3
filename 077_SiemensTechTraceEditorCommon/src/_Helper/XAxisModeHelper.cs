using Siemens.Automation.Basics;
using Siemens.TechTrace.Editor.Interfaces.Presentation;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Helper methods for x axis mode
    /// </summary>
    internal class XAxisModeHelper : IXAxisModeHelper
    {
        private static IXAxisModeHelper s_Instance;

        /// <summary>
        /// Singleton with lazy loading
        /// </summary>
        public static IXAxisModeHelper Instance
        {
            // Lazy creation is not locked, so concurrent first access could create two instances.
            get { return s_Instance ?? (s_Instance = new XAxisModeHelper()); }
        }

        /// <summary>
        /// Hide constructor
        /// </summary>
        private XAxisModeHelper()
        {
        }

        /// <summary>
        /// Returns next x axis mode with state machine: Relative => SystemTime => Cycle => Relative
        /// </summary>
        /// <param name="xAxisMode">current x axis mode</param>
        /// <returns>the next x axis mode</returns>
        public XAxisMode GetNextXAxisMode(XAxisMode xAxisMode)
        {
            switch (xAxisMode)
            {
                case XAxisMode.Relative:
                    return XAxisMode.SystemTime;
                case XAxisMode.Cycle:
                    return XAxisMode.Relative;
                // Besides SystemTime, any other value also maps to Cycle.
                default:
                    return XAxisMode.Cycle;

            }

        }

        /// <summary>
        /// Returns <value>true</value> if xAxisMode is time based mode (SystemTime or Relative)
        /// </summary>
        /// <param name="xAxisMode">x axis mode</param>
        /// <returns><value>true</value> if xAxisMode is time based mode (SystemTime or Relative)</returns>
        public bool IsTimeBasedMode(XAxisMode xAxisMode)
        {
            // Any mode other than SystemTime and Relative is treated as not time based.
            return (xAxisMode == XAxisMode.SystemTime || xAxisMode == XAxisMode.Relative);
        }

        /// <summary>
        /// Returns <value>true</value> if xAxisMode is Cycle mode
        /// </summary>
        /// <param name="xAxisMode">x axis mode</param>
        /// <returns><value>true</value> if xAxisMode is Cycle mode</returns>
        public bool IsCycleMode(XAxisMode xAxisMode)
        {
            return (xAxisMode == XAxisMode.Cycle);
        }

        /// <summary>
        /// Returns <value>true</value> if mode is changing from cycle to time
        /// </summary>
        /// <param name="currentXAxisMode">Current x axis mode</param>
        /// <param name="targetXAxisMode">Target x axis mode</param>
        /// <returns><value>true</value> if mode is changing from cycle to time</returns>
        public bool IsCycleToTime(XAxisMode currentXAxisMode, XAxisMode targetXAxisMode)
        {
            // True only for a move from Cycle to SystemTime or Relative; time-to-time changes
            // return false.
            return IsTimeBasedMode(targetXAxisMode) && IsCycleMode(currentXAxisMode);
        }

        /// <summary>
        /// Returns <value>true</value> if mode is changing from time to cycle
        /// </summary>
        /// <param name="currentXAxisMode">Current x axis mode</param>
        /// <param name="targetXAxisMode">Target x axis mode</param>
        /// <returns><value>true</value> if mode is changing from time to cycle</returns>
        public bool IsTimeToCycle(XAxisMode currentXAxisMode, XAxisMode targetXAxisMode)
        {
            // True only for a move from SystemTime or Relative to Cycle; Cycle to Cycle returns
            // false.
            return IsCycleMode(targetXAxisMode) && IsTimeBasedMode(currentXAxisMode);
        }
    }
}
