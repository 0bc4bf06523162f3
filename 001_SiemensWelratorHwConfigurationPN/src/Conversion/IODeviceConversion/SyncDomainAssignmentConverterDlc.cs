/*
 * Acts as a conversion DLC that checks each object's sync-domain assignment and, when the check
 * reports it inconsistent, queues an "AssignedInSyncDomainUpgradeRequest" with the request
 * collector. PostAttach must run before Convert, because it creates the checker and resolves the
 * collector from the working context. Convert returns false and writes an Unexpected message when
 * the collector is missing or the request cannot be added.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.DlcsXmlWrappers;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SyncDomainAssignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion
{
    internal class SyncDomainAssignmentConverterDlc: DlcBase, IConverter
    {
        // ====================================================================
        // IConverter Members
        // ====================================================================

        public bool Convert(ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            if (objectToConvert == null) throw new ArgumentNullException("objectToConvert");
            if (info == null) throw new ArgumentNullException("info");
            
            // This is true if PostAttach has not run, or if it threw before storing the collector;
            // Convert then stops here rather than dereferencing null.
            if (m_RequestCollector == null)
            {
                info.Output(MessageType.Unexpected, new MultiLanguageString("SyncDomainAssignmentConverterDlc cannot work without request collector"));
                return false;
            }

            ISyncDomainAssignmentCheckResult syncDomainCheckData = m_Checker.GetResult(objectToConvert);
            
            bool success = true;
            // A consistent result leaves success true and adds no request, so consistent objects
            // convert without any side effect.
            if (!syncDomainCheckData.IsConsistent)
            {
                // add the request:
                success = m_RequestCollector.AddRequest(
                    "AssignedInSyncDomainUpgradeRequest", objectToConvert);
            }

            // This is reached only when AddRequest returned false, because the consistent path
            // never changes success.
            if (!success)
            {
                info.Output(MessageType.Unexpected,
                    new MultiLanguageString(
                        string.Format("Cannot add request of type {0} for {1}",
                        "AssignedInSyncDomainUpgradeRequest", objectToConvert)));
            }

            // and return:
            return success;
        }
        // ====================================================================
        // IDlc Members
        // ====================================================================
        public override void PostAttach()
        {
            base.PostAttach();
            // The checker is created before the collector lookup, so a failed lookup still leaves
            // m_Checker set but m_RequestCollector null.
            m_Checker = new SyncDomainAssignmentChecker();
            IRequestCollector requestCollector = WorkingContext.DlcResolver?.Get<IRequestCollector>();
            if (requestCollector == null)
            {
                throw new InvalidOperationException("Could not get RequestCollector");
            }
            m_RequestCollector = requestCollector;
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null) throw new ArgumentNullException("workingContext");
            // The clone is a fresh instance rather than a field copy, so it shares no checker or
            // collector with this one.
            SyncDomainAssignmentConverterDlc clone = new SyncDomainAssignmentConverterDlc();
            ((IDlc)clone).Attach(workingContext);
            return clone;
        }
        // ====================================================================
        // Private Members and Sub-Class Declarations
        // ====================================================================
        IRequestCollector m_RequestCollector;
        ISyncDomainAssignmentChecker m_Checker;
    }
}
