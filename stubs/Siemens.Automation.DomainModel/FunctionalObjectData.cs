// Stands in for the host framework's Siemens.Automation.DomainModel class FunctionalObjectData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class FunctionalObjectData
    {
        public const string FullName = "Siemens.Automation.DomainModel.FunctionalObjectData";

        /// <summary>The relation to the objects made from this one, with the number the generated types that derive from it give it.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139336);

        /// <summary>The relation to the object's sources, with the number the block types that derive from it give it.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Sources = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139341);

        /// <summary>The functional object this one was generated from, as CanBeGeneratedFromFunctionalObjectData names it.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsGeneratedFrom = CanBeGeneratedFromFunctionalObjectData.IsGeneratedFrom;
    }
}
