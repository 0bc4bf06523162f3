/*
 * A connection built directly from an online CPU, with no offline CPU and no event provider, and
 * opened at once in the constructor. It counts as online for as long as it is not disposed, so
 * opening depends only on the CPU being reachable. Close, dispose and reconnect do nothing once it
 * is disposed, and reconnecting calls OpenConnection directly.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;

using OnlineConnectionState = Siemens.Automation.DomainModel.TargetOnlineState;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
    internal class LifeListConnection : FailsafeConnectionBase, ILifeListConnection
    {
        public LifeListConnection(ICoreObject onlineCpu,
            string fConnectionId,
            IFailsafeObjectFactory fObjectFactory,
            ISynchronizeInvoke synchronizer,
            Func<ICoreObject, IHFCapableOnlineService> onlineService,
            IProxysFactory proxysFactory,
            ICommandProcessor commandProcessor)
            : base(null, onlineCpu, null, fConnectionId, fObjectFactory, synchronizer, onlineService,
            proxysFactory, null, commandProcessor)
        {
            Open();
        }

        public override bool IsAssociatedPlcOnline => !m_Disposed;

        protected override void OpenConnection()
        {
            // IsAssociatedPlcOnline stays true until disposal, so in practice this checks disposal
            // and reachability.
            if (!IsAssociatedPlcOnline || IsOnlineCpuNotReachable)
            {
                return;
            }

            // Open a fOMS connection
            FConnectionProxy.OpenConnection();
        }

        protected override void CloseConnection()
        {
            if (!m_Disposed)
            {
                FConnectionProxy.CloseConnection();
            }
        }

        protected override void DisposeConnection()
        {
            if (!m_Disposed)
            {
                FConnectionProxy.DisposeConnection();
            }
        }

        protected override void TryReConnect()
        {
            if (!m_Disposed)
            {
                OpenConnection();
            }
        }
    }
}
