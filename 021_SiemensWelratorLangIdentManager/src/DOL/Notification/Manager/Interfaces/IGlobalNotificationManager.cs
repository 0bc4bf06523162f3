/*
 * Declares the contract for a manager that registers local ident notification managers for
 * notifications and, separately, registers undo listeners. Registration is paired: each Subscribe
 * or SubscribeForUndo has an unsubscribe counterpart taking the same object type, and a caller
 * undoes a registration by passing that object back. Undo registration comes in two overloads, one
 * for local undo notification managers and one for global undo notification handlers.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta.Model;
using Siemens.Automation.ObjectFrame.Meta.DataType;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Public.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.DOL.Interface;
using Siemens.Welrator.Lang.IdentManager.DAC.Datablock.Repository.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.GlobalConstant.Repository.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.RegisterUnregister;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Namespace.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.EventArgsContainer;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Instruction.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Namespace;
using Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Constant;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Datablock;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.GlobalConstant;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.UDT;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.Notification.NewConstant;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.Services;
using Siemens.Welrator.Lang.SemanticCheck.BlockClassChecks;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.ObjectFrame.Meta.Model;
#pragma warning disable 760
#pragma warning restore 760

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    /// <summary>
    /// Internal, so only code in the same assembly, or in one granted internal access, can
    /// implement or call it.
    /// </summary>
    internal interface IGlobalNotificationManager
    {
        /// <summary>
        /// Only Subscribe receives the service provider, so Unsubscribe cannot obtain services
        /// through its arguments.
        /// </summary>
        void Subscribe(IIdentLocalNotificationManager localNotificationManager,
            IRequiredServicesForDoNotificationSubscription serviceProvider);

        void Unsubscribe(IIdentLocalNotificationManager localNotificationManager);

        /// <summary>
        /// The overload is chosen at compile time by the argument's static type, not by the
        /// object's runtime type.
        /// </summary>
        void SubscribeForUndo(ILocalUndoNotificationManager localNotificationManager);

        void SubscribeForUndo(IGlobalUndoNotificationHandler globalNotificationHandler);

        /// <summary>
        /// Pairs with the SubscribeForUndo overload of the same parameter type; passing the object
        /// typed as the other interface selects the other overload.
        /// </summary>
        void UnsubscribeForUndo(ILocalUndoNotificationManager localNotificationManager);

        void UnsubscribeForUndo(IGlobalUndoNotificationHandler globalNotificationHandler);
    }
}
