// Stands in for the host framework's Siemens.Automation.DomainModel class DataObjectData, as the PLC languages name it: the data of an object that has a data type (a tag).
namespace Siemens.Automation.DomainModel
{
    public class DataObjectData
    {
        /// <summary>The relation from the object to its data type (the one a tag's data names).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = EAMTZTagData.DataTypeRef;

        public static class InRelations
        {
            /// <summary>From a data type back to the objects that use it.</summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = BasicDataTypeData.DataTypeRefInverse;
        }
    }
}
