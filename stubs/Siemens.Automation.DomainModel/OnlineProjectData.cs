// Stand-in for the host framework: Siemens.Automation.DomainModel.OnlineProjectData, the object type of the root object of an
// online project's data (the project as read from a device).
namespace Siemens.Automation.DomainModel
{
    public static class OnlineProjectData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.OnlineProjectData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700754);
    }
}
