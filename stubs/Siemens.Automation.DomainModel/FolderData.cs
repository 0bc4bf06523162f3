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

        /// <summary>The folder's child objects (the aggregated elements).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = AggregatedElements;

        /// <summary>The object a folder stands under (a controller target for its folders): its parent.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FolderParent = Siemens.Automation.ObjectFrame.CoreObject.Parent;

        /// <summary>The folder an element stands in (the aggregating folder).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = AggregatingFolder;

        /// <summary>The relations into a folder, as the safety integration names them.</summary>
        public static class InRelations
        {
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedElements = FolderData.AggregatedElements;
        }

        /// <summary>The browsable type of the watch table folder of a controller.</summary>
        public static class WatchtablesFolder
        {
            public const string FullName = "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder";
        }

        /// <summary>The browsable type of a subfolder of the watch table folder.</summary>
        public static class WatchtablesFolderSubfolder
        {
            public const string FullName = "Siemens.Automation.DomainModel.FolderData.WatchtablesFolderSubfolder";
        }
    }
}
