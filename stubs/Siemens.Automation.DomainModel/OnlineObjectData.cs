// Stand-in for the host framework: Siemens.Automation.DomainModel.OnlineObjectData, the object type of the objects
// that stand for a controller's online content (online targets and blocks); the parts test objects against its name.
namespace Siemens.Automation.DomainModel
{
    public static class OnlineObjectData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.OnlineObjectData";
    }
}
