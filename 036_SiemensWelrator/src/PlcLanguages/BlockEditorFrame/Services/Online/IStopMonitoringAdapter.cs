using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// This adapter is used for defining dependencies between
    /// functioning objects and the Online Manager's monitoring.
    /// </summary>
    public interface IStopMonitoringAdapter
    {
        /// <summary>
        /// This event is raised when monitoring is switched off manually by the user.
        /// A WaterMarkControl e.g. will use this event to switch off the according
        /// ParameterFeatureUIController's monitoring.
        /// </summary>
        event EventHandler MonitoringStopped;
    }
}
