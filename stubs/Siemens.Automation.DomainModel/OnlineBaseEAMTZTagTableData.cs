// Stands in for the host framework's Siemens.Automation.DomainModel class OnlineBaseEAMTZTagTableData (the object type of
// a tag table read from the PLC), as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class OnlineBaseEAMTZTagTableData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.OnlineBaseEAMTZTagTableData";
    }
}
