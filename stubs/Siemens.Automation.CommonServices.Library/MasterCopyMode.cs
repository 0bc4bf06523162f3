// Stand-in for the host framework: Siemens.Automation.CommonServices.Library enum MasterCopyMode, how pasting a master
// copy treats the objects already in the target: as the master copy's template information says, or overwriting
// objects of the same name and adding the others.
namespace Siemens.Automation.CommonServices.Library
{
    public enum MasterCopyMode
    {
        UseTemplateInfo,
        OverwriteOrAdd
    }
}
