// Stands in for the host framework's object frame meta model: what a constraint on an attribute limits.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public enum ConstraintType
    {
        MaxLength
    }
}
