// Stands in for the host framework's Siemens.Automation.DomainModel.FolderElementData: an element of a folder and its
// relation to the folder that aggregates it (the one FolderData names).
namespace Siemens.Automation.DomainModel
{
    public static class FolderElementData
    {
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingFolder = FolderData.AggregatingFolder;
    }
}
