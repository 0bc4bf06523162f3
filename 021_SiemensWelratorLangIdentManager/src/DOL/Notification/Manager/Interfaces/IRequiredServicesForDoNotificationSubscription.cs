/*
 * Provides, through one interface, the services that notification subscription draws on, each
 * returned by its own method. Ten methods take no argument; GetSwTarget and TryGetTagService take
 * a core object, so their results can depend on the object passed.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Public.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Instruction.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.Notification;
using Siemens.Welrator.Lang.Notification.NewConstant;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Workbench.CheckAdapt;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using DotNet = Siemens.Welrator.Lang.Toolbox.DotNet.Diagnostics;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    /// <summary>
    /// The TryGet methods have no bool result or out parameter, so any absence of a service can
    /// show only in the returned value.
    /// </summary>
    internal interface IRequiredServicesForDoNotificationSubscription
    {
        IIecplObjectNotificationService TryGetIecplObjectNotificationService();

        IBlockInterfaceNotificationService TryGetBlockInterfaceNotificationService();

        IMDDServiceFactoryInternal TryGetMddServiceFactoryInternal();

        ILibraryVersionService TryGetLibraryVersionService();

        ILibraryContentService TryGetLibraryContentService();

        INotificationService TryGetObjectFrameNotificationService();

        ISplSwUnitNotificationProvider TryGetUnitNotificationService();

        IInstructionProxyNotificationService TryGetInstructionProxyNotificationService();

        IEntityDeclarationDataProvider GetDeclarationDataProviderForTags();

        INamedValueTypesServiceFactory GetNamedValueTypesServiceFactory();

        /// <summary>
        /// The only member returning the software target, and the only Get method taking an
        /// argument.
        /// </summary>
        ISwTarget GetSwTarget(ICoreObject coreObject);

        ITagService TryGetTagService(ICoreObject target);
    }
}
