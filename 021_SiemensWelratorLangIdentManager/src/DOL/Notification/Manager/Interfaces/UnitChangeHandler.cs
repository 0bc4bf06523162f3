/*
 * Defines flags selecting what the unit collector gathers, a handler for unit context, reference
 * and name changes, and a helper that takes unit event args and exposes the outcome as a list of
 * object ids and five change maps. The helper's collect method returns nothing, so its output is
 * read through its properties after the call.
 */
using System;
using Siemens.Automation.ObjectFrame;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.Services;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    using System.Collections;

    /// <summary>
    /// Blocks and Tags are single bits and combine, e.g. Blocks | Tags = 3; All is -1, every bit
    /// set, so All &amp; Blocks = 1 and All &amp; Tags = 2, and any flag added later is included in
    /// All too.
    /// </summary>
    [Flags]
    internal enum CollectorMode
    {
        None = 0,
        Blocks = 1,
        Tags = 2,
        All = -1
    }

    internal interface IUnitChangeHandler
    {
        ObjectId ContextObjectId { get; }

        ISplSwUnit GetCurrentUnit();

        bool AreUnitsSupported { get; }

        /// <summary>
        /// Each of the three unit callbacks takes only the event dispatcher.
        /// </summary>
        void OnUnitContextChanged(IIdentEventDispatcher eventDispatcher);

        void OnUnitReferencesChanged(IIdentEventDispatcher eventDispatcher);

        void OnUnitNameChanged(IIdentEventDispatcher eventDispatcher);
    }

    internal interface IUnitCodeElementNotificationArgsHelper
    {
        /// <summary>
        /// Determines which blocks need to be checked for changed units.
        /// Takes the notification args to remove unnecessary references to blocks which are in the scope of a
        /// LocalConstant, a UDT or a GlobalConstant changed notification.
        /// </summary>
        void CollectRelevantNotifications(SplSwUnitEventArgs args,
                                          CollectorMode mode);

        IList<ObjectId> BlockWithChangedUnit { get; }

        /// <summary>
        /// The five maps pair an object with its change types using the same key and value types
        /// that the code block, data block, tag constant, tag and data type modified callbacks
        /// take.
        /// </summary>
        IDictionary<ICoreObject, IList<NotificationChangeTypes>> CbChanged { get; }

        IDictionary<ICoreObject, IList<NotificationChangeTypes>> DbChanged { get; }

        IDictionary<IIMConstant, IList<NotificationChangeTypes>> GlobalConstantChanged { get; }

        IDictionary<IImTag, IList<NotificationChangeTypes>> TagChanged { get; }

        IDictionary<ICoreObject, IList<NotificationChangeTypes>> UdtChanged { get; }
    }
}
