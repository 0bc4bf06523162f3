// Stands in for the host framework's Siemens.Automation.DomainModel class FunctionalObjectData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class FunctionalObjectData
    {
        /// <summary>The objects (e.g. blocks) generated from the functional object.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743019);
    }
}
