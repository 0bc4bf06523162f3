// Stands in for the host framework's Siemens.Automation.DomainModel class Parent4SourceData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class Parent4SourceData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.Parent4SourceData";

        /// <summary>The relation to the sources of the object, with the number the generated types that derive from it give it.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Sources = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139341);
    }
}
