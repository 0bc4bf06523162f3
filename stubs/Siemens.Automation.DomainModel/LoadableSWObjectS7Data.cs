// Stand-in for the host framework: Siemens.Automation.DomainModel class LoadableSWObjectS7Data, the object type of the
// loadable (binary) of a classic S7 software object, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public static class LoadableSWObjectS7Data
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.LoadableSWObjectS7Data";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700801);
    }
}
