// Stand-in for the host framework: Siemens.Automation.DomainModel class TagTableContentData, the content of a tag table
// (its tags): the relation to the tag table that holds it (054's EAMTZ tag event filter watches a tag moving to another
// table).
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public static class TagTableContentData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.TagTableContentData";

        /// <summary>The tag table the content belongs to.</summary>
        public static readonly RelationId TagTable = GeneratedCodeHelper.CreateRelationId(7700622);
    }
}
