// Stand-in for the host framework: Siemens.Automation.DomainModel.OnlineRootProjectData, the object type of the root object of the data read from an online device.
namespace Siemens.Automation.DomainModel
{
    public static class OnlineRootProjectData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.OnlineRootProjectData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700752);
    }
}
