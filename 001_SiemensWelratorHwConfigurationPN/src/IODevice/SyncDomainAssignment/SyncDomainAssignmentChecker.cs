/*
 * Service registered under a DlcServiceId. It creates sync-domain check results for IO device
 * connectors and can add a device's PN interface submodule to the sync domain of the controller it
 * is assigned to. GetResult wraps each object in a new SyncDomainAssignmentCheckResult that shares
 * one helper. TryAddPnInterfaceToSyncDomain checks that the object is a device-side connector
 * whose parent is an interface submodule, looks up the controller's sync domain and runs an
 * add-participant command from the common command factory. Clone creates a new checker attached to
 * the given working context.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SyncDomainAssignment
{
    /// <inheritdoc/>
    [DlcServiceId("Siemens.Simatic.HwConfiguration.PNFunctions.IODevice.SyncDomainAssignment.SyncDomainAssignmentChecker")]
    internal class SyncDomainAssignmentChecker : DlcBase, ISyncDomainAssignmentChecker
    {
        /// <summary>
        /// One helper is created per checker and shared by every result it creates.
        /// </summary>
        private readonly ISyncDomainAssignmentHelper m_SyncDomainAssignmentHelper;

        public SyncDomainAssignmentChecker()
        {
            m_SyncDomainAssignmentHelper = new SyncDomainAssignmentHelper();
        }

        /// <inheritdoc/>
        public ISyncDomainAssignmentCheckResult GetResult(ICoreObject objectToCheckRepair)
        {
            if (objectToCheckRepair == null)
            {
                throw new ArgumentNullException(nameof(objectToCheckRepair));
            }

            return new SyncDomainAssignmentCheckResult(objectToCheckRepair, m_SyncDomainAssignmentHelper);
        }

        /// <inheritdoc/>
        public bool TryAddPnInterfaceToSyncDomain(ICoreObject hwObject)
        {
            if (hwObject == null)
            {
                throw new ArgumentNullException(nameof(hwObject));
            }

            // Objects that are not a device-side connector return false and nothing is changed.
            if (!IsIoDeviceConnector(hwObject))
            {
                return false;
            }
            // The connector's parent must be the interface submodule that joins the domain;
            // otherwise the method returns false.
            var interfaceSubmodule = hwObject.GetParent();
            if (!IsPnInterface(interfaceSubmodule))
            {
                return false;
            }
            // The helper follows the connector's master-system link to the controller's interface
            // and takes its first sync domain; that lookup expects the connector to be assigned.
            var syncDomain = m_SyncDomainAssignmentHelper.GetIoControllerSyncDomain(hwObject);
            // The command factory is loaded by its service id from the DlcManager of the interface
            // submodule's working context.
            var commandFactory = (IHwcnCommonCommandFactory)interfaceSubmodule.GetConfigObject().HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory");
            var addToSyncDomainCommand = commandFactory.CreateCommand<IAddParticipantToDomainCommand>();
            addToSyncDomainCommand.AddInterfaceSubmoduleToSyncDomainCommandItem(interfaceSubmodule, syncDomain);
            // Any result other than Success counts as failure.
            return addToSyncDomainCommand.Execute() == CommonCommandResult.Success;
        }

        /// <inheritdoc/>
        public override bool Attach(IWorkingContext workingContext)
        {
            if(workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // Returns exactly what the base Attach reports, after the null check.
            if (base.Attach(workingContext))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            var newSyncDomainAssignmentChecker = new SyncDomainAssignmentChecker();

            // A clone that cannot attach to the context is discarded and null is returned.
            if (!newSyncDomainAssignmentChecker.Attach(workingContext))
            {
                return null;
            }

            return newSyncDomainAssignmentChecker;
        }

        private bool IsIoDeviceConnector(ICoreObject hwObject)
        {
            var objectDeviceItemType = DeviceItemType.Get(hwObject);
            // A connector here is a device item of type IOControllerDevice that is not a
            // MasterSystemCarrier.
            return objectDeviceItemType.IOControllerDevice && !objectDeviceItemType.MasterSystemCarrier;
        }

        private bool IsPnInterface(ICoreObject hwObject)
        {
            var deviceItemType = DeviceItemType.Get(hwObject);
            return deviceItemType.InterfaceSubmodule;
        }
    }
}
