/*
 * Declares a read-only view for callers: 29 boolean getters and one byte array, on top of what
 * IMDDServiceEdit already declares. No member takes arguments or changes state, so each
 * implementer decides where the values come from.
 */
using Siemens.Automation.CommonServices.BasicTypes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Edit-time capabilities of a classic controller, as its device description states them: the
    /// system blocks and functions it uses, the reference fixes it needs and its configuration string.
    /// </summary>
    public interface IMDDClassicServiceEdit : IMDDServiceEdit
    {
        bool UseSignGeneratorBlock { get; }
        bool UsedTfpAlarmS { get; }
        bool UsedTfpAlarm8P { get; }
        bool UsedTfpAlarmQuery { get; }
        bool UsedTfpAlarmQueryIdentAssign { get; }
        bool UsedTfpIsoTime { get; }
        bool UsedTfpTime { get; }
        bool UsedTfpDevDiag { get; }
        bool UsedTRcvSndRef { get; }
        bool UsedTfpIhp { get; }
        bool UsedTfpIom { get; }
        bool UsedTfpMonitoringAgent { get; }
        bool UsedTfpMonitoringAgent2ndLevel { get; }
        bool UsedTfpObjectManager { get; }
        bool UsedTfpSend { get; }
        bool UsedTfpSyn { get; }
        bool UsedTfpModeSim { get; }
        bool UsedTfpMultiDim { get; }
        bool UsedTfpVariableAlert { get; }
        bool UsedTFpOBs { get; }
        bool UsedTos { get; }
        /// <summary>
        /// The four RefTf flags are separate booleans, so any combination of them may be reported.
        /// </summary>
        bool RefTf94MemberLostScope { get; }
        bool RefTf107NegRefInSendCreIndMember { get; }
        bool RefTf99ModuleOffFromChannelToMember { get; }
        bool RefTf109LateTf88Alarm { get; }
        bool ClientShare { get; }
        /// <summary>
        /// The only member here that is not a boolean: raw bytes of type SiByte from the common
        /// basic types.
        /// </summary>
        SiByte[] ConfigString { get; }
        bool USE_TransferActiveProgramsSfb { get; }
        bool HasFirmware_WebServerExtensions_ReferenceProject { get; }
        bool HasFirmware_HS_PRISM { get; }
    }
}
