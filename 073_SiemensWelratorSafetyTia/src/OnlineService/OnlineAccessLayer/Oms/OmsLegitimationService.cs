using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface.Exceptions;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Legitimates an OMS connection for a level through the framework's legitimation service. A
    /// level once granted is remembered until ResetLegitimationLevels; a session that already has
    /// the level (a lower value is more access) needs no legitimation.
    /// </summary>
    internal class OmsLegitimationService : IOmsLegitimationService
    {
        private readonly ILegitimationService m_LegitimationService;

        private readonly HashSet<ServiceLegitimationLevel> m_GrantedLevels = new HashSet<ServiceLegitimationLevel>();

        public OmsLegitimationService(ILegitimationService legitimationService)
        {
            m_LegitimationService = legitimationService;
        }

        public void LegitimateForSpecificLevel(IOMSConnection connection, ServiceLegitimationLevel requiredLegitimation)
        {
            if (m_GrantedLevels.Contains(requiredLegitimation) || HasLevel(connection, requiredLegitimation))
            {
                return;
            }

            if (!Legitimate(connection, requiredLegitimation))
            {
                throw new FOnlineConnectionException("The connection has no legitimation for " + requiredLegitimation + ".");
            }
        }

        public bool ForceCheckLegitimationForSpecificLevel(IOMSConnection connection, ServiceLegitimationLevel requiredLegitimation)
        {
            m_GrantedLevels.Remove(requiredLegitimation);
            m_LegitimationService?.Delegitimate(connection);
            return Legitimate(connection, requiredLegitimation);
        }

        public void ResetLegitimationLevels()
        {
            m_GrantedLevels.Clear();
        }

        public void FreeAdditionalRessources()
        {
            m_GrantedLevels.Clear();
        }

        private static bool HasLevel(IOMSConnection connection, ServiceLegitimationLevel requiredLegitimation)
        {
            ClientSession session = connection?.ClientSession;
            return session != null && (int)session.LegitimationLevel <= (int)requiredLegitimation;
        }

        /// <summary>
        /// Asks the legitimation service (the user is asked for the password where needed); a
        /// granted level is remembered.
        /// </summary>
        private bool Legitimate(IOMSConnection connection, ServiceLegitimationLevel requiredLegitimation)
        {
            NeededProtectionLevel neededLevel = requiredLegitimation == ServiceLegitimationLevel.FullAccess
                ? NeededProtectionLevel.FullAccess
                : NeededProtectionLevel.Write;
            bool legitimated = m_LegitimationService != null && m_LegitimationService.Legitimate(connection, neededLevel, true);
            if (legitimated)
            {
                m_GrantedLevels.Add(requiredLegitimation);
            }

            return legitimated;
        }
    }
}
