/*
 * Gives instance access to a set of static and extension helpers on ICoreObject through
 * ICoreObjectExtensionWrapper. Each member forwards its arguments straight to one library call and
 * returns that call's result. The class holds no state and adds no logic, so any code written
 * against the interface can be given another implementation.
 */
namespace Siemens.Welrator.Lang.Documents.DAC
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Documents.DACPrivate;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    internal class CoreObjectExtensionWrapper : ICoreObjectExtensionWrapper
    {
        public IIECPLObject GetIECPLObject(ICoreObject coreObject)
        {
            return coreObject.GetIECPLObject();
        }

        public ITargetInfoContainer GetTargetInfo(ICoreObject coreObject)
        {
            return coreObject.GetTargetInfo();
        }

        public IWorkingContext GetWorkingContext(ICoreObject coreObject)
        {
            // Calls CoreExtensions as a plain static method rather than in extension form.
            return CoreExtensions.GetWorkingContext(coreObject);
        }

        public ICoreExtensionFacade GetCoreExtensionFacade()
        {
            // Returns the shared facade Instance and takes no core object, unlike every other
            // member here.
            return CoreExtensionFacade.Instance;
        }

        public bool IsFolder(ICoreObject coreObject)
        {
            return coreObject.IsFolder();
        }

        public string GetName(ICoreObject coreObject)
        {
            // Calls the ObjectFrame extension class by its full name, which fixes the GetName that
            // is bound even if another imported namespace offers one with the same signature.
            return Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetName(coreObject);
        }

        public void SetName(ICoreObject coreObject, string name)
        {
            Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.SetName(coreObject, name);
        }

        public Siemens.Automation.DomainServices.FolderService.IFolderService GetFolderService(ICoreObject coreObject)
        {
            // Looks the folder service up through the object's own DlcLocater, so the service
            // comes from that object's context.
            return coreObject.DlcLocater().GetCommonService<Siemens.Automation.DomainServices.FolderService.IFolderService>();
        }
    }
}
