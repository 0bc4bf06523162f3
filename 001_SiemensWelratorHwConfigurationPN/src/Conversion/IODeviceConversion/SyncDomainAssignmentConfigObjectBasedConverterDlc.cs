/*
 * Handles one upgrade request type during project conversion. For each requested core object it
 * asks a sync-domain assignment checker whether the IO connector and the PN interface agree. It
 * tries to repair each object that does not agree, and it writes an information or a warning
 * message for that object. The checker is created in PostAttach, so Convert can work only after
 * the instance has been attached.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SyncDomainAssignment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion
{
    /// <summary>
    /// This converter is part of the upgrade procedure. It will produce messages
    /// if the consistency of the IO-Device has been broken for projects of versions
    /// below 1300.
    /// </summary>
    internal class SyncDomainAssignmentConfigObjectBasedConverterDlc : DlcBase,
        IConfigObjectBasedConverter
    {
        /// <summary>
        /// Null until PostAttach runs, and Convert uses it without a null check.
        /// </summary>
        private ISyncDomainAssignmentChecker? m_Checker;

        /// <inheritdoc />
        public bool Convert(
            string requestType,
            IEnumerable<IConversionRequest> requests,
            IConvertInfo info)
        {
            if (requests == null)
            {
                throw new ArgumentNullException(nameof(requests));
            }

            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Any other request type yields false without the requests being touched.
            if (requestType != SyncDomainAssignmentConstants.AssignedInSyncDomainUpgradeRequest)
            {
                return false;
            }

            // Stays true for an empty batch and for a batch where every object is consistent or
            // was repaired; a single unrepaired object makes the whole call return false.
            var allConsistent = true;
            // Requests that carry no core object are skipped silently.
            foreach (var coreObject in requests.Select(x => x.CoreObject).Where(y => y != null))
            {
                // Each inconsistent object is repaired, or reported with a warning and the result
                // becomes false. All requests in the batch are checked.
                var result = m_Checker!.GetResult(coreObject);
                if (!result.IsConsistent)
                {
                    // Repair is tried before anything is reported, so a repaired object produces
                    // only the information message and leaves the result unchanged.
                    if (m_Checker.TryAddPnInterfaceToSyncDomain(coreObject))
                    {
                        info.Output(
                            MessageType.Information,
                            (MultiLanguageString)(
                                "C0010:0031 Repaired: The IOConnector of " + result.IoDeviceName + " was assigned but the PN Interface of the device was not in a SyncDomain!"));
                        continue;
                    }

                    info.Output(
                        MessageType.Warning,
                        (MultiLanguageString)(
                            "C0010:0031 The IOConnector of " + result.IoDeviceName +
                            " is assigned but the PN Interface of the device is not in a SyncDomain!"));
                    // Processing goes on after a failure so that every inconsistent object in the
                    // batch gets its own warning.
                    allConsistent = false;
                }
            }

            return allConsistent;
        }

        /// <inheritdoc />
        public override void PostAttach()
        {
            // The checker is built here and not in a constructor, so calling Convert before attach
            // would dereference null.
            m_Checker = new SyncDomainAssignmentChecker();
            base.PostAttach();
        }

        /// <inheritdoc />
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // The clone shares no checker with this instance; it gets its own only through its own
            // PostAttach.
            var dlc = new SyncDomainAssignmentConfigObjectBasedConverterDlc();
            ((IDlc)dlc).Attach(workingContext);
            return dlc;
        }
    }
}
