/*
 * Opens, tracks and disposes OMS online connections for target objects, guarded by the attach
 * lifecycle. OnPostAttach registers the connection service and the non-verified provider that the
 * connection methods resolve later. Every connection that OpenConnection obtains is kept in a
 * list. OnPreDetach sets a flag and then disposes every connection still listed. Once the flag is
 * set, OpenConnection returns null and closing or disposing does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    ///     Handles the creation of online connection to Oms.
    /// </summary>
    /// <remarks>
    ///     Reference Story: [FP_V14_Sprint mntopns76_] F-Engine TIA V14 Phase 4 (part of HAFCM-343)
    /// </remarks>
    internal class OmspConnectionHandler : AbstractDlc, IOmspConnectionHandler
    {
        /// <summary>
        /// Holds the connections opened here and not yet disposed through DisposeConnection;
        /// DispojalnoNia disposes whatever remains.
        /// </summary>
        private readonly IList<IConnection> m_ConnectionsToDisposeList = new List<IConnection>();
        private bool m_PreDetach;

        private OmspConnectionHandler()
        {
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            Register<IConnectionService>("Siemens.Automation.DomainServices.ConnectionService");
            Register<IOmsPlusNonVerifiedProvider>(typeof(OmsPlusNonVerifiedProviderDlc).FullName);
        }

        protected override void OnPreDetach()
        {
            // The flag is raised before base.OnPreDetach so that any connection call made during
            // the rest of the teardown is turned away.
            m_PreDetach = true;
            base.OnPreDetach();

            // needs to be closed before further deconstruction proceeds
            DispojalnoNia();
        }

        public IConnection OpenConnection(ICoreObject target)
        {
            IConnection connection = null;
            // A null target, or a call after pre-detach, returns null without touching the
            // connection service.
            if (!m_PreDetach && target != null)
            {
                var connectionService = Resolve<IConnectionService>();
                var nonVerifiedProvider = Resolve<IOmsPlusNonVerifiedProvider>();

                // When the provider reports non-verified mode for the target, the session type
                // OmsSafetyNoSmd is requested; otherwise null is passed as the session type.
                connection = connectionService.TryConnectToOnline(
                    target,
                    "OMS",
                    OnlineConnectionModes.Null,
                    null,
                    nonVerifiedProvider.IsNonVerifiedActive(target)
                        ? OmsSessionType.OmsSafetyNoSmd
                        : (OmsSessionType?)null);

                // The Contains check stops a connection that is handed out twice from being
                // listed, and later disposed, twice.
                if (connection != null && !m_ConnectionsToDisposeList.Contains(connection))
                {
                    m_ConnectionsToDisposeList.Add(connection);
                }
            }

            return connection;
        }

        public void CloseConnection(IConnection connection)
        {
            // just to be safe, is already done by connectionService
            if (!m_PreDetach)
            {
                Resolve<IConnectionService>()?.TryCloseConnection(connection);
            }
        }

        public void DisposeConnection(IConnection connection)
        {
            if (!m_PreDetach)
            {
                Resolve<IConnectionService>().DisposeConnection(connection);
                // Untracking after the dispose keeps DispojalnoNia from disposing the same
                // connection a second time.
                m_ConnectionsToDisposeList.Remove(connection);
            }
        }

        private void DispojalnoNia()
        {
            foreach (var connection in m_ConnectionsToDisposeList)
            {
                Resolve<IConnectionService>().DisposeConnection(connection);
            }

            // Clearing the list afterwards leaves nothing to dispose if this runs again.
            m_ConnectionsToDisposeList.Clear();
        }
    }
}
