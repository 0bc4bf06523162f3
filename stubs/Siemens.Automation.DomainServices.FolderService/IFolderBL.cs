// Stands in for the host framework's Siemens.Automation.DomainServices.FolderService interface IFolderBL, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.FolderService
{
    public interface IFolderBL
    {
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; set; }
    }
}
