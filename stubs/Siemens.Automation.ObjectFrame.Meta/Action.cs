// Stands in for the host framework's Siemens.Automation.ObjectFrame.Meta enum Action: the kind of copy, move or
// create operation the object frame hands to its copy and move hooks, with the members the PLC languages name.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public enum Action
    {
        None,
        Copy,
        Cut,
        Create,
        Delete,
        Update,
        Migrate,
        Internal,
        TypeInstance,
        SAVE_TO_TARGETS
    }
}
