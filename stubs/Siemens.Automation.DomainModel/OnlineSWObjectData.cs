// Stand-in for the host framework: Siemens.Automation.DomainModel.OnlineSWObjectData, the object type of the software
// objects of a controller's online content (the parts test objects against it).
namespace Siemens.Automation.DomainModel
{
    public static class OnlineSWObjectData
    {
        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700009);

        public const string FullName = "Siemens.Automation.DomainModel.OnlineSWObjectData";
    }
}
