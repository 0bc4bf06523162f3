// Stand-in for the host framework: Siemens.Automation.DomainModel interface IFailSafe, as the parts name it:
// the fail-safe attribute set of a block or data type: whether it is fail-safe, whether a data type may be used in
// fail-safe programs, and further fail-safe flags as bits.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainModel
{
    public interface IFailSafe : IAttributeSet
    {
        bool IsFailSafe { get; set; }

        bool IsFailsafeCompliant { get; set; }

        int FailSafeAttributes { get; set; }

        /// <summary>Whether the object is meant to be made fail-safe (under the conditions that allow it).</summary>
        bool HasFailsafeIntent { get; set; }
    }
}
