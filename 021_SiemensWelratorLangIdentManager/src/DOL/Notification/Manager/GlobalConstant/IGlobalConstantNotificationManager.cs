/*
 * Declares the contract for a manager that attaches local ident notification managers to
 * notifications and detaches them again, with a flag telling whether any attachment remains.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.GlobalConstant.Repository.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.Builder;
using Siemens.Welrator.Lang.Notification.NewConstant;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.ProgUnit.Enums;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.GlobalConstant
{
    internal interface IGlobalConstantNotificationManager
    {
        /// <summary>
        /// Subscribe needs both the local manager and a provider of services, while Unsubscribe
        /// takes only the local manager, so the local manager is the one argument that links the
        /// two calls.
        /// </summary>
        void Subscribe(IIdentLocalNotificationManager localNotificationManager,
            IRequiredServicesForDoNotificationSubscription serviceProvider);

        void Unsubscribe(IIdentLocalNotificationManager localNotificationManager);

        /// <summary>
        /// Read-only flag whose value comes from the implementation; the interface offers no way to
        /// list the subscriptions behind it.
        /// </summary>
        bool HasSubscriptions { get; }
    }
}
