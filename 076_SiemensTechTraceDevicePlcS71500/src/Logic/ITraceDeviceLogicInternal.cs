using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.TechTrace.Device.Plc.Interfaces;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Device.Plc.S71500.Logic.Ltt;
using Siemens.TechTrace.Editor.Common.TraceConfigurationData;
using Siemens.TechTrace.Editor.Interfaces.Strategy;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic
{
    /// <summary>
    /// Internal view of the device logic, which combines the public logic with property binding.
    /// </summary>
    internal interface ITraceDeviceLogicInternal : ITraceDeviceLogic, ITraceDeviceLogicInfo, IPropertyContainer
    {
        /// <summary>
        /// True for the configuration of the device itself rather than a trace job.
        /// </summary>
        bool IsConfigurationObject { get; }        
        
        /// <summary>
        /// The flag is needed for identification purpose of the tags managed inside ident manager that are used inside distributed traces.
        /// Those tags need to be shown with "operand context" - which means being shown in the IxsaLor program editor.
        /// </summary>
        bool IsDistributedTraceRelated { get; }
    }
}
