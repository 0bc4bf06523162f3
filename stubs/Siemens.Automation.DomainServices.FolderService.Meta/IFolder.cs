// Stands in for the host framework's Siemens.Automation.DomainServices.FolderService.Meta interface IFolder, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.FolderService.Meta
{
    public interface IFolder
    {
        string Description { get; }
        bool IsSystemfolder { get; }
        void CreateAutomaticFolders();
    }
}
