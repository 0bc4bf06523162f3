/*
 * Reports, before compiling, an error for each F-communication whose assigned UDT's structure CRC
 * differs from the CRC stored in its communication cover instance. Check only considers
 * F-communications that have a UDT, a cover schema and a cover instance. AreUdtSignaturesDifferent
 * reads the stored value from the dwSTRUCTURE_CRC member of the device or host structure, chosen
 * by direction, and compares it with the value ProfisafeConstants computes for the current UDT.
 * CreateFeedbackEntryChangedUdt records the mismatch as an error on the F-CPU.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using System.Collections.Generic;
using System.Linq;
using F_COVER = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    /// <summary>
    /// Tests, whether a structurally incompatible UDT is assigned to a F-communication coversheme
    /// </summary>
    internal class FCommunicationUdtCheckTask : IFastCommissioningCheckTask
    {
        /// <inheritdoc />
        public FastCommissioningCheckLocation CheckLocation => FastCommissioningCheckLocation.PreCompile;

        /// <inheritdoc />
        public IEnumerable<IFeedbackEntry> Check(IFastCommissioningCheckContext context)
        {
            IList<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();

            foreach (IFCommunication fcommunication in context.FCpu.FCommunications)
            {
                // The short-circuit order matters: the cover instance and UDT are confirmed
                // present before AreUdtSignaturesDifferent reads through them.
                if (fcommunication.HasUdt &&
                    fcommunication.HasCommunicationCoverSchema &&
                    fcommunication.HasCommunicationCoverInstance &&
                    AreUdtSignaturesDifferent(fcommunication))
                {
                    CreateFeedbackEntryChangedUdt(feedbackEntries, context, fcommunication);
                }
            }

            return feedbackEntries;
        }

        private bool AreUdtSignaturesDifferent(IFCommunication fcommunication)
        {
            bool hasStructureCrc = GetStoredStructureCrc(fcommunication, out uint storedCrcValue);
            uint currentUdtCrcValue = ProfisafeConstants.GetStructuredDataCrcValueFor(fcommunication.Udt);
            // A mismatch is reported only if a value was read and it is non-zero. For example, a
            // stored 0 against a current CRC of 5 yields false, while a stored 7 against 5 yields
            // true.
            return hasStructureCrc && storedCrcValue != 0u && storedCrcValue != currentUdtCrcValue;
        }

        /// <summary>
        /// Gets the structure CRC for the given fcommunication
        /// </summary>
        /// <param name="fcommunication"></param>
        /// <param name="storedCrcValue"></param>
        /// <returns><c>true</c>, if the CRC value could be retrieved</returns>
        private static bool GetStoredStructureCrc(IFCommunication fcommunication, out uint storedCrcValue)
        {
            var dataMember = GetStructureCrcDataMember(fcommunication);
            // The out value is only relied on when this returns true, which the caller checks
            // first in its condition.
            return dataMember.TryGetValue(out storedCrcValue);
        }

        private static IFDataMember GetStructureCrcDataMember(IFCommunication fcommunication)
        {
            IBlockInterface blockInterfaceSchema = fcommunication.Instance.Block.BlockInterface;
            // DeviceToHost selects the device structure, and every other direction selects the
            // host structure.
            IFDataMember devOrHost = fcommunication.Direction == F_COVER.Direction.DeviceToHost ?
                blockInterfaceSchema.GetVariableByName("F_PS_COMM_DEVICE")
                : blockInterfaceSchema.GetVariableByName("F_PS_COMM_HOST");

            // Single throws if the structure has no member named dwSTRUCTURE_CRC or has more than
            // one.
            return devOrHost.Children.Single(t => t.Name.Equals("dwSTRUCTURE_CRC"));
        }

        private void CreateFeedbackEntryChangedUdt(IList<IFeedbackEntry> feedbackEntries, IFastCommissioningCheckContext context, IFCommunication fcommunication)
        {
            // The error is attached to the F-CPU rather than the communication object, and names
            // the F-communication as its message argument.
            feedbackEntries.Add(FeedbackEntryFactory.CreateFeedbackEntry(context.FeedbackEntryRoot,
                MessageClass.Error,
                Interface.FeedbackMessage.FastCommissioningCommunicationHasBeenChangedWithIncompatibility,
                context.FCpu,
                fcommunication.Name));
        }
    }
}
