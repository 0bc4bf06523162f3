// Stands in for the host framework's Siemens.Automation.DomainModel class CanBeGeneratedFromFunctionalObjectData, as the PLC
// languages name it: the object type of objects a functional object can generate, with the relation to that functional object.
namespace Siemens.Automation.DomainModel
{
    public static class CanBeGeneratedFromFunctionalObjectData
    {
        /// <summary>The functional object the object was generated from (the inverse of FunctionalObjectData.GeneratedByThis).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsGeneratedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743020);
    }
}
