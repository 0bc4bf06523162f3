/*
 * Classifies a controller target's connection type and returns an existing or new failsafe
 * connection for it. A Try form covers load connections, an event fires when a target's active
 * connection changes, and one call closes the project connections.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal interface IConnectionFactory
    {
        event EventHandler<EventArgs> OnActiveConnectionToTargetChanged;

        FConnectionType GetFConnectionType(ICoreObject controllerTarget);

        IFailsafeConnection GetOrCreateConnection(ICoreObject controllerTarget);

        bool TryGetOrCreateLoadConnection(ILoadConnectionDecorator loadConnection, out IFailsafeConnection fConnection);

        void CloseProjectConnections();
    }
}
