// Stands in for the host framework's Siemens.Automation.DomainModel.FolderData.
namespace Siemens.Automation.DomainModel
{
    public class FolderData
    {
    }
}
