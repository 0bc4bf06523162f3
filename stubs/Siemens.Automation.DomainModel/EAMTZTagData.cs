// Stands in for the host framework's Siemens.Automation.DomainModel class EAMTZTagData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class EAMTZTagData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.EAMTZTagData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7743004);

        /// <summary>The relation from a tag to its data type (a PLC data type for a structured tag).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743016);
    }
}
