/*
 * Contracts for an upload step that tries to apply a forced redundancy level and reports the
 * result as a bool, for a setter that forces SwitchedS1 redundancy, and for a DTO that exposes an
 * AR type.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Upload.ForcedRedundancyLevelUpload
{
    internal interface IForcedRedundancyLevelUploadService
    {
        bool TryUploadForcedRedundancyLevel();
    }

    internal interface IForcedRedundancyLevelSetter
    {
        bool ForceSwitchedS1Redundancy();
    }

    internal interface IArCommunicationDataDto
    {
        int ArType { get; }
    }
}
