/*
 * Combines thirteen change handler interfaces into one handler and adds lifecycle callbacks, event
 * dispatching control, transactions and a context check. OnInterfaceItemCreated, Deleted and
 * Modified come with list or dictionary parameters from the block interface member handler and
 * with IEnumerable parameters from the namespace handler, so an implementer supplies both sets.
 * OnSymbolDeletedCreated and ContextObjectId each appear in two bases with identical signatures,
 * so one public member satisfies both.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Name;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Public.Interfaces;
using Siemens.Automation.ObjectFrame.Serialization.Notification;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.RegisterUnregister;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Namespace.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Instruction.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Constant;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.GlobalConstant;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Notification.NewConstant;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.ProgUnit.Services;
using Siemens.Welrator.Lang.SemanticCheck.BlockClassChecks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface IIdentNotificationHandler : ITagChangeHandler, ITagConstantChangeHandler,
                                        IBlockInterfaceMemberChangeHandler, IFbtChangeHandler,
                                        IDatatypeChangeHandler, ICodeblockChangeHandler,
                                        IDatablockChangeHandler, ILocalConstantChangeHandler,
                                        IConstDatablockAccessChangeHandler, IUnitChangeHandler,
                                        INamespaceChangedHandler, INamedValueTypeChangeHandler,
                                        INamedValueChangeHandler
    {
        /// <summary>
        /// The OnRead is called when the owner of this handler has been read from disk.
        /// </summary>
        void OnRead();

        void OnLibraryVersionChanged();

        /// <summary>
        /// Owner was removed from PLC, this live ident handler will be removed.
        /// </summary>
        void OnPlcExchanged();

        void OnProjectProfileChanged();

        /// <summary>
        /// Created and deleted proxies arrive together in one call as two separate lists.
        /// </summary>
        void OnInstructionProxyCreatedDeleted(IList<ICoreObject> createdProxies, IList<ICoreObject> deletedProxies);

        void OnUserDefinedLibraryTypesUpdated(IList<ICoreObject> updatedObjects);

        /// <summary>
        /// Takes a single flag, so one method both turns dispatching on and off.
        /// </summary>
        void DispatchEvents(bool active);

        void CheckAndHandleOpenTransaction();

        /// <summary>
        /// Both dispatcher methods return the IIdentEventDispatcher type that the member, local
        /// constant, tag constant and unit callbacks take as an argument.
        /// </summary>
        IIdentEventDispatcher CreateNewEventDispatcher();

        IIdentEventDispatcher GetActiveEventDispatcher();

        /// <summary>
        /// Returns an IDisposable, so a using block guarantees Dispose is called when the block is
        /// left, also by an exception.
        /// </summary>
        System.IDisposable Transaction();

        void FireCollectedIdentNotifications();

        bool HasValidContext();

        /// <summary>
        /// Declared here because IIdentLocalNotificationManager, which also has a Target property,
        /// is not among this interface's bases.
        /// </summary>
        ICoreObject Target { get; }
    }
}
