/*
 * Logging for IO system links: it records device-to-system links, system-to-controller links,
 * unassigned devices, multiple assignments and system-redundant setups, each tagged with a project
 * id. GetDeviceLoggingData gathers the PLC and head module MLFB and object id values that
 * LogSystemRedundantConfiguration takes, and GetProjectId supplies the project id.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem
{
    internal interface IIoSystemLinkLogging
    {
        bool IsAvailable { get; }
        void CreateIoDeviceLink(string IoDeviceObjectId, string DeviceHeadmoduleObjectId, string IoSystemObjectId, string projectId);
        void CreateIoSystemWithIoControllerLink(string IoSystemObjectId, string ControllerHeadmoduleObjectId, string projectId);
        void CreateNotAssignedLink(string IoDeviceAsIoSystemConnectorObjectId, string DeviceHeadmoduleObjectId, string projectId);
        void CreateMultiAssignment(string IoDeviceObjectId, string IoSystemObjectIds, string projectId);
        void LogSystemRedundantConfiguration(string redLevel, string projectId, string plcMlfb, string plcObjectId, string deviceHeadmoduleMlfb, string deviceHeadmoduleObjectId);
        void GetDeviceLoggingData(ICoreObject connector, ICoreObject interfaceSubModule, out string projectId, out string plcMlfb, out string plcObjectId, out string deviceHeadmoduleMlfb, out string deviceHeadmoduleObjectId);

        string GetProjectId(ICoreObject coreObject);
    }
}
