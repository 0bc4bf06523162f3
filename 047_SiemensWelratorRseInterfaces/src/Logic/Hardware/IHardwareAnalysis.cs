/*
 * Internal contract, since it has no access modifier, for converting diagnosis nodes under a host
 * node into a station's hardware projection with settings and a compile log.
 */
using System;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    interface IHardwareAnalysis
    {
        void Init(IServiceProvider serviceProvider, Siemens.Welrator.RSE.Interfaces.Adapter.IModuleFactory moduleFactory);
        /// <summary>
        /// The station is passed by ref, so an implementation may assign a different IStation to
        /// the caller's variable. The second overload also takes the alarm manager.
        /// </summary>
        void ConvertDiagNodesIntoHardwareProjection(
            ref IStation station,
            INodeBaseInfo hostNode,
            IRseSettingsProxy settingsProxy,
            IFeedbackLog compileOutputLog
            );
        void ConvertDiagNodesIntoHardwareProjection(
            ref IStation station,
            INodeBaseInfo hostNode,
            IRseSettingsProxy settingsProxy,
            IFeedbackLog compileOutputLog,
            IDiagnosticAlarmManager alarmManager
            );

        void ExportTopNode(INodeBaseInfo topNode);
    }
}
