// Stands in for the host framework's Siemens.Automation.DomainModel class SWObjectData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class SWObjectData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.SWObjectData";

        /// <summary>The object a software object is derived from.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743007);
    }
}
