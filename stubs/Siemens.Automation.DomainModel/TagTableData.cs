// Stand-in for the host framework: Siemens.Automation.DomainModel.TagTableData, the type of a PLC tag table and the
// relation from a controller target to its tag tables (the inverse of each table's link to its target), and from a table
// to its tags.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.DomainModel
{
    public class TagTableData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.TagTableData";

        public static readonly TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700531);

        /// <summary>The relation from a tag table to its tags (the object frame's children).</summary>
        public static readonly RelationId Children = Siemens.Automation.ObjectFrame.CoreObject.Children;

        public static class InRelations
        {
            public static readonly RelationId InverseTarget = Siemens.Automation.ObjectFrame.CoreObject.InRelations.InverseTarget;
        }

        /// <summary>The tags a tag table holds.</summary>
        public static readonly RelationId Content = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743010);
    }
}
