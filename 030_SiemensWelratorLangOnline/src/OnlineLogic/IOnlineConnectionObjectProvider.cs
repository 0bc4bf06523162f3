using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.OnlineLogic
{
    /// <summary>
    /// Provides access to the dependants of the currently connected CPU.
    /// </summary>
    internal interface IOnlineConnectionObjectProvider
    {
        /// <summary>Starts update operation for specific object types. Update operation is executed asynchronously.</summary>
        /// <returns><code>true</code> - if there is new update action; <code>false</code> - if update is already running or dependants have been already fetched.</returns>
        /// <exception cref="InvalidOperationException">Thrown if <paramref name="desiredTypes"/> set is null or empty</exception>
        /// <remarks>For already fetched objects event ReloadNeeded will never be invoked.</remarks>
        bool UpdateDependantOnlineObjectsAsync(IConnectionSurrogate connectionSurrogate, IObjectTypeInfoCollection desiredTypes, Action<OnlineErrorState> callback);

        /// <summary>Starts update operation for all object types. Update operation is executed asynchronously.</summary>
        /// <remarks>Opposite to <see cref="UpdateDependantOnlineObjectsAsync(IConnectionSurrogate, IObjectTypeInfoCollection,Action{OnlineErrorState})"/> method, all unloaded dependants will be loaded.</remarks>
        /// <returns><code>true</code> - if there is new update action; <code>false</code> - if update is already running or dependants have been already fetched.</returns>
        bool UpdateDependantOnlineObjectsAsync(IConnectionSurrogate connectionSurrogate, Action<OnlineErrorState> callback);

        /// <summary>Starts update operation for specific object types. Update operation is executed synchronously.</summary>
        /// <returns>Current operation state.</returns>
        /// <exception cref="InvalidOperationException">Thrown if <paramref name="desiredTypes"/> set is null or empty.</exception>
        OnlineErrorState UpdateDependantOnlineObjects(IConnectionSurrogate connectionSurrogate, IObjectTypeInfoCollection desiredTypes);

        /// <summary>Starts update operation for all object types.. Update operation is executed synchronously.</summary>
        /// <remarks>Opposite to <see cref="UpdateDependantOnlineObjects(IConnectionSurrogate, IObjectTypeInfoCollection)"/> method, all unloaded dependants will be loaded.</remarks>
        /// <returns>Current operation state.</returns>
        OnlineErrorState UpdateDependantOnlineObjects(IConnectionSurrogate connectionSurrogate);

        /// <summary>
        /// Removes the dependants loaded for the given connection.
        /// </summary>
        void DeleteDependantOnlineObjects(IConnectionSurrogate connectionSurrogate);
    }
}
