using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for internal Plus representation of MDDFactory
    /// </summary>
    public interface IMDDServiceFactoryInternal : IMDDServiceFactory
    {
        /// <summary>
        /// Occurs when the user defined library types are updated.
        /// </summary>
        event EventHandler<UserDefinedLibraryTypesUpdatedEventArgs> UserDefinedLibraryTypesUpdated;

        /// <summary>
        /// Gets the number of registered clients.
        /// </summary>
        /// NOTE: THis method should only be used by the library PLC code itself. It is required because the library PLC code
        /// is processing events of dependent targets.
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>The number of registered clients.</returns>
        int GetNumberOfRegisteredClients(ICoreObject controllerTarget);

        /// <summary>
        /// Gets the LibElement delete locked controller targets.
        /// </summary>
        List<ICoreObject> LibElementDeleteLockedDevices { get; }
        
        /// <summary>
        /// Fires the OnLibElementDeleted event on all dependent targets.
        /// </summary>
        /// NOTE: THis method should only be used by the library PLC code itself. It is required because the library PLC code
        /// is processing events of dependent targets.
        void FireOnLibElementDeletedEvent(ICoreObject controllerTarget);

        /// <summary>
        /// Fires the LibElementDeleted event on all dependent targets.
        /// </summary>
        /// NOTE: THis method should only be used by the library PLC code itself. It is required because the library PLC code
        /// is processing events of dependent targets.
        void FireLibElementDeletedEvent(ICoreObject controllerTarget);

        /// <summary>
        /// Fires the <see cref="UserDefinedLibraryTypesUpdated"/> event.
        /// </summary>
        /// <param name="args">The <see cref="UserDefinedLibraryTypesUpdatedEventArgs"/>.</param>
        void FireUserDefinedLibraryTypesUpdatedEvent(UserDefinedLibraryTypesUpdatedEventArgs args);

        /// <summary>
        /// Needgs to be called whenever the exchange was done in a device of a device that was replaced by the exchange
        /// </summary>
        void UpdateExchangedObjectHandling(ICoreObject controllerTarget, VelvoTroVersionInfo sourceTargetVersionInfo = null, bool doBlockAdaption = false, bool securityChanged = false);

        /// <summary>
        /// Called to refresh the MDD service during devicelink changes. Avoidable during text ports v1.0 removal
        /// </summary>
        void UpdateMddService(ICoreObject controllerTarget);


        /// <summary>
        /// Call after the PLC is exchanged; sourceVersionInfo describes the replaced device so data
        /// can be adapted to the new target.
        /// </summary>
        void PLCExchange(ICoreObject controllerTarget, bool securityChanged, VelvoTroVersionInfo sourceVersionInfo);


        /// <summary>
        /// Reverses PLCExchange for the controller target when the exchange is undone, so state
        /// matches the restored device.
        /// </summary>
        void PLCExchangeUndone(ICoreObject controllerTarget);
    }
}
