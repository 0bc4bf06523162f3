// Stand-in for the host framework: Siemens.Automation.ObjectFrame enum ConflictResolution, what a copy or move does when
// an object of the same name already stands at the target: nothing (the conflict stays), or give the new one a free name.
namespace Siemens.Automation.ObjectFrame
{
    public enum ConflictResolution
    {
        None,
        AutoRename,
    }
}
