/*
 * Extends the public consistency info with handlers for changed dependencies, dependent
 * consistency states and unit accessibility; the dependency and accessibility handlers each have
 * an undo counterpart. It also exposes the unit code element and whether any client is registered,
 * and offers state re-checks and client refresh.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    internal interface IConsistencyInfoInternal : IConsistencyInfo
    {
        ISplSwUnitCodeElement UnitCodeElement { get; }		
        bool IsAnyClientRegistered { get; }

        void OnDependencyChanged(NotificationType notificationType,
            IecplObjectChangeTypes iecplObjectChangeTypes,
            IIecplObjectChanges iecplObjectChanges);

        void OnDependencyChangedUndo(NotificationType notificationType,
            IecplObjectChangeTypes iecplObjectChangeTypes,
            IIecplObjectChanges iecplObjectChanges);

        /// <summary>
        /// Matches the standard event handler signature, so it can subscribe directly to another
        /// object's consistency event.
        /// </summary>
        void OnDependentConsistencyChanged(object sender, ConsistencyEventArgs e);

        void OnUnitAccessibilityChangedUndo(SplSwUnitEventArgs obj);

        void OnUnitAccessibilityChanged(SplSwUnitEventArgs obj);

        /// <summary>
        /// Refresh dependencies depended on this consistency state.
        /// </summary>
        void RefreshClients();

        /// <summary>
        /// Check if some dependency has changed and issue notification refresh dependencies.
        /// </summary>
        void CheckState(bool sendEvent = true);

        void CheckNamedValueTypes();
    }
}
