// Stands in for the host framework's Siemens.Automation.DomainServices.FolderService interface IFolderServiceMeta, as the PLC languages name it:
// the folder service's view of the meta, which core folder types hold an element type.
namespace Siemens.Automation.DomainServices.FolderService
{
    public interface IFolderServiceMeta
    {
        /// <summary>The core folder types that hold elements of the type, with the name the meta gives the folder.</summary>
        System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo> ResolveElementType2CoreFolders(Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo elementType, out string metaName);
    }
}
