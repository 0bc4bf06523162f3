/*
 * Records the sync-domain consistency of one IO device connector. The check runs once in the
 * constructor and its outcome is stored, while the device name is fetched from the helper only
 * when IoDeviceName is first read.
 */
using System;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SyncDomainAssignment
{
    /// <inheritdoc/>
    internal class SyncDomainAssignmentCheckResult : ISyncDomainAssignmentCheckResult
    {
        private readonly ICoreObject m_ObjectToCheckRepair;
        private readonly ISyncDomainAssignmentHelper m_SyncDomainAssignmentHelper;
        /// <summary>
        /// Set once at construction; later changes to the connector's assignment or domains are not
        /// reflected here.
        /// </summary>
        private bool m_IsConsistent;
        private Lazy<string> m_IoDeviceName;

        /// <inheritdoc/>
        public bool IsConsistent => m_IsConsistent;

        /// <inheritdoc/>
        public string IoDeviceName => m_IoDeviceName.Value;

        public SyncDomainAssignmentCheckResult(ICoreObject objectToCheckRepair, ISyncDomainAssignmentHelper syncDomainAssignmentHelper)
        {
            m_ObjectToCheckRepair = objectToCheckRepair ?? throw new ArgumentNullException(nameof(objectToCheckRepair));
            m_SyncDomainAssignmentHelper = syncDomainAssignmentHelper ?? throw new ArgumentNullException(nameof(syncDomainAssignmentHelper));
            // The Lazy delays the container name lookup until the first read and then keeps that
            // value.
            m_IoDeviceName = new Lazy<string>(() => m_SyncDomainAssignmentHelper.GetDeviceName(objectToCheckRepair));
            // Runs after the helper field is set, because the check calls it. The helper treats an
            // unassigned connector as consistent.
            m_IsConsistent = CheckIfIoConnectorIsConsistent();
        }

        private bool CheckIfIoConnectorIsConsistent()
        {
            return m_SyncDomainAssignmentHelper.IsIoDeviceAssignedAndInSyncDomain(m_ObjectToCheckRepair);
        }
    }
}
