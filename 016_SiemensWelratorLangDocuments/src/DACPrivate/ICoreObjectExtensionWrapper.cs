/*
 * Instance contract over core object helpers: it gets the IECPL object, target info and working
 * context, gets and sets the name, tests for a folder and fetches the folder service.
 * CoreObjectExtensionWrapper implements it by forwarding each call, and IImportFactory exposes it
 * as a property.
 */
namespace Siemens.Welrator.Lang.Documents.DACPrivate
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    internal interface ICoreObjectExtensionWrapper
    {
        IIECPLObject GetIECPLObject(ICoreObject coreObject);

        ITargetInfoContainer GetTargetInfo(ICoreObject coreObject);

        IWorkingContext GetWorkingContext(ICoreObject coreObject);

        ICoreExtensionFacade GetCoreExtensionFacade();

        bool IsFolder(ICoreObject coreObject);

        string GetName(ICoreObject coreObject);

        /// <summary>
        /// Applies the new name to the given object and returns nothing.
        /// </summary>
        void SetName(ICoreObject coreObject, string name);

        Siemens.Automation.DomainServices.FolderService.IFolderService GetFolderService(ICoreObject coreObject);
    }
}
