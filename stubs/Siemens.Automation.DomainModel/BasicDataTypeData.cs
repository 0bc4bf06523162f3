// Stands in for the host framework's Siemens.Automation.DomainModel class BasicDataTypeData: the base type of the data
// types of the model, with the relation from a data type back to the tags that use it (the inverse of a tag's
// EAMTZTagData.DataTypeRef).
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public class BasicDataTypeData
    {
        public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(7743017);
    }
}
