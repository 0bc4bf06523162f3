// Stand-in for the host framework: Siemens.Automation.ObjectFrame.Meta interface IConstraintInfo, as the parts name it:
// one constraint the meta model puts on an attribute (e.g. its Length), with its value as the meta model writes it.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IConstraintInfo
    {
        string Value { get; }

        /// <summary>What the constraint limits.</summary>
        ConstraintType ConstraintType { get; }
    }
}
