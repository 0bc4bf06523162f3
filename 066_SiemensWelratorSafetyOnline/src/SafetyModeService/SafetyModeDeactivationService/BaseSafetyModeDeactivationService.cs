/*
 * Decides whether safety mode may be deactivated, leaving the deactivation itself and the
 * online-connection check to subclasses. When the connection is online, a temporary connection
 * blocks deactivation; otherwise the subclass rule decides. Without an online connection, the
 * answer comes from the offline CPU's F-program settings, read through the failsafe object
 * factory.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Model.ProtectionLevelProvider;
using Siemens.Welrator.Safety.Tia.Online.DeviceStatus;

namespace Siemens.Welrator.Safety.Online.SafetyModeService.SafetyModeDeactivationService
{
    internal abstract class BaseSafetyModeDeactivationService : ISafetyModeDeactivationService
    {
        protected readonly IFailsafeOnlineService m_FailsafeOnlineService;
        protected readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public abstract bool TryDeactivate();

        protected abstract bool CanDeactivateWithConnection();

        /// <summary>
        /// Yields the offline controller target only while it is neither being deleted nor deleted,
        /// and null otherwise, so stale objects count as no CPU.
        /// </summary>
        private ICoreObject OfflineCpu
        {
            get
            {
                var offlineTarget = m_FailsafeOnlineService.FailsafeConnection.OfflineControllerTarget;
                return offlineTarget != null && !offlineTarget.IsDeleting && !offlineTarget.IsDeleted ? offlineTarget : null;
            }
        }

        protected BaseSafetyModeDeactivationService(IFailsafeOnlineService failsafeOnlineService, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeOnlineService = failsafeOnlineService;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public bool CanDeactivate()
        { 
            if (IsConnectionEstablished())
            {
                // Checked before the subclass rule, so a temporary connection always gives false
                // however the subclass would answer.
                if (m_FailsafeOnlineService.HasTemporaryConnection())
                {
                    return false;
                }

                return CanDeactivateWithConnection();
            }
            else
            {
                return CanDeactivateWithoutConnection();
            }
        }

        private bool IsConnectionEstablished()
        {
            // A null service, a null connection, or any state other than online all count as not
            // established.
            return m_FailsafeOnlineService?.Connection != null && m_FailsafeOnlineService.Connection.State == OamConnectionState.online;
        }

        private bool CanDeactivateWithoutConnection()
        {
            // False when there is no live offline CPU, when the factory cannot wrap it as an
            // IFCpu, or when its settings forbid disabling.
            return OfflineCpu != null && m_FailsafeObjectFactory.TryCreate(OfflineCpu, out IFCpu fCpu) &&
                   fCpu.FProgramSettings.SafetyModeCanBeDisabled;
        }
    }
}
