// Stands in for the host framework's Siemens.Automation.DomainModel.FolderData.
namespace Siemens.Automation.DomainModel
{
    public static class FolderData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.FolderData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700001);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7700002);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingFolder = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7700003);
    }
}
