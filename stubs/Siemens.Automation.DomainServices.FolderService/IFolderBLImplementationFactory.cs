// Stands in for the host framework's Siemens.Automation.DomainServices.FolderService interface IFolderBLImplementationFactory, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.FolderService
{
    public interface IFolderBLImplementationFactory
    {
        IFolderBL getInstance();
    }
}
