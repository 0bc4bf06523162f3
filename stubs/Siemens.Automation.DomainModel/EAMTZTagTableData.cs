// Stands in for the host framework's Siemens.Automation.DomainModel class EAMTZTagTableData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class EAMTZTagTableData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.EAMTZTagTableData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700621);

        /// <summary>The attributes of a tag table as a software unit's element: how it may be reached from outside its unit
        /// (IUnitElementAttributes.ElementAccess), and the unit it belongs to (054's tag table event filter watches both).</summary>
        public const string ElementAccess = "ElementAccess";
        public const string BelongsToUnit = "BelongsToUnit";

    }
}
