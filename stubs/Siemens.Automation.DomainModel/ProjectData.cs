// Stand-in for the host framework: Siemens.Automation.DomainModel.ProjectData, the object type of the root object of a project's data.
namespace Siemens.Automation.DomainModel
{
    public static class ProjectData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.ProjectData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700751);

        /// <summary>The devices directly below the project.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Devices = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7700771);

        /// <summary>The folders directly below the project: the relation every folder parent keeps.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Folders = FolderParentData.Folders;
    }
}
