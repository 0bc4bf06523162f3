// Stand-in for the host framework: Siemens.Automation.DomainServices.FolderService interface IVirtualFolder, a folder
// the project tree shows that is no object of the model; its model parent is the object it stands under.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.DomainServices.FolderService
{
    public interface IVirtualFolder
    {
        IBrowsable ModelParent { get; }
    }
}
