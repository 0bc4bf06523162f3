/*
 * Declares the contract for a manager that attaches local ident notification managers to tag
 * notifications and detaches them, with a flag reporting whether any attachment is left. Its three
 * members match those of the global constant notification manager one for one in name, parameters
 * and types, yet neither interface derives from the other or from a shared base, so code cannot
 * handle both through one type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Serialization.Nodes;
using Siemens.Welrator.Lang.IdentManager.DAC.RegisterUnregister;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.EventArgsContainer;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.AddressHook;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Instruction.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Symbol.Container.Data.TreeNodes.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tag;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tag.Interface;
using Siemens.Welrator.Lang.Notification.NewConstant;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.ProgUnit.Services;
using Siemens.Welrator.Lang.SemanticCheck.BlockClassChecks;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLInternal.SM7;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Siemens.Welrator.Lang.Xref.Xref.BL.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Tag
{
    /// <summary>
    /// Internal, so only the same assembly, or one granted internal access, can implement it.
    /// </summary>
    internal interface ITagNotificationManager
    {
        /// <summary>
        /// Receives both the local manager and the service provider; the same local manager is
        /// passed again to Unsubscribe to detach it.
        /// </summary>
        void Subscribe(IIdentLocalNotificationManager localNotificationManager,
            IRequiredServicesForDoNotificationSubscription serviceProvider);

        void Unsubscribe(IIdentLocalNotificationManager localNotificationManager);

        /// <summary>
        /// Gives only a yes or no answer; neither a count nor the subscribed managers can be read
        /// through this interface.
        /// </summary>
        bool HasSubscriptions { get; }
    }
}
