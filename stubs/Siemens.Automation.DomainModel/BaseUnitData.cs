// Stand-in for the host framework: Siemens.Automation.DomainModel class BaseUnitData, the object type of a software
// unit's own object (the unit behind its wrapper), as the PLC languages name it; the parts test objects against it.
namespace Siemens.Automation.DomainModel
{
    public class BaseUnitData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.BaseUnitData";

        /// <summary>From a unit to the software objects whose unit element attributes name it (the inverse of their relation).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159789);
    }
}
