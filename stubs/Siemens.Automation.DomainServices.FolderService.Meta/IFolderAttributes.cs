// Stands in for the host framework's Siemens.Automation.DomainServices.FolderService.Meta interface IFolderAttributes, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.FolderService.Meta
{
    public interface IFolderAttributes
    {
    }
}
