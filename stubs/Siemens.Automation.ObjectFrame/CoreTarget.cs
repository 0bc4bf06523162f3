// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreTarget, as the PLC languages name it: the
// object type of a target, whose inverse target relation leads to the objects that have it as their target.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreTarget
    {
        /// <summary>The objects whose target the object is (the inverse of <see cref="CoreObject.Target"/>).</summary>
        public static readonly RelationId InverseTarget = CoreObject.InRelations.InverseTarget;
    }
}
