// Stand-in for the host framework: Siemens.Automation.DomainModel class BaseUnitData, the object type of a software
// unit's own object (the unit behind its wrapper), as the PLC languages name it; the parts test objects against it.
namespace Siemens.Automation.DomainModel
{
    public class BaseUnitData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.BaseUnitData";
    }
}
