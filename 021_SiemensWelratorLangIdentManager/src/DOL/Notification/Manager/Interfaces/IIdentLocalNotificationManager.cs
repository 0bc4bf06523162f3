using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta.Model;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Public.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.Services;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
using Siemens.Automation.ObjectFrame.Meta.DataType;

    /// <summary>
    /// Local notification manager bound to one ident context.
    /// </summary>
    internal interface IIdentLocalNotificationManager
    {
        /// <summary>
        /// Gets the core object that was used as context, e.g. the ident owner or
        /// a particular io/node/slave.
        /// </summary>
        ICoreObject Target { get; }

        /// <summary>
        /// ContextObject is exposed separately from Target and is not documented as the same
        /// object.
        /// </summary>
        ICoreObject ContextObject { get; }

        /// <summary>
        /// True when units are supported in this context.
        /// </summary>
        bool AreUnitsSupported { get; }

		bool IsBlockInterfaceAccessible { get; }

        bool IsInOnlineEnvironment { get; }

		/// <summary>
        /// Organizes the collected changes and schedules them for handling.
        /// </summary>
        void HandleNotification(INotificationQueueEntry notificationQueue);
    }
}
