// Stand-in for the host framework: Siemens.Automation.DomainModel.TagTableData, the type of a PLC tag table and the
// relation from a controller target to its tag tables (the inverse of each table's link to its target).
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.DomainModel
{
    public class TagTableData
    {
        public static class InRelations
        {
            public static readonly RelationId InverseTarget = Siemens.Automation.ObjectFrame.CoreObject.InRelations.InverseTarget;
        }

        /// <summary>The tags a tag table holds.</summary>
        public static readonly RelationId Content = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743010);
    }
}
