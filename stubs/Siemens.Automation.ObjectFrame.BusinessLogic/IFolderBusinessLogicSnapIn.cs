// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface IFolderBusinessLogicSnapIn, as the PLC languages name it.
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainServices.FolderService.Meta;
using Siemens.Automation.ObjectFrame;
using System;
using System.Drawing;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IFolderBusinessLogicSnapIn : IFolder, IFolderBL, IPropertyContainerExtender, IServiceProvider,
        Siemens.Automation.Basics.Browsing.IBrowsableExtender
    {
        IPropertyAdapter Icon { get; }
        IPropertyAdapter SortingAttribute { get; }
        IPropertyAdapter Name { get; }
        void SetGenericSnapIn(IFolderBusinessLogicSnapIn genericSnapIn);
        void SetFolderService(IFolderService folderService);
        void SetCoreFolderMeta(ICoreFolderMeta coreFolderMeta);
        void SetCoreAttributes(ICoreAttributes coreAttributes);
        void SetFolderAttributes(IFolderAttributes folderAttributes);
        void OnObjectChanged(object sender, EventArgs eventArgs);
    }
}
