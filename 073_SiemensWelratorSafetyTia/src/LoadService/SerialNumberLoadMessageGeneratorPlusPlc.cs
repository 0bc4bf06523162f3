/*
 * Builds the serial number messages for F-CPUs with a single serial number, using only the first
 * element of each list. A match produces just the category line, with the number as its parameter.
 * A mismatch stores the lists and adds one online and one offline message. Confirming these
 * through the base SerialNumberCallback subscribes the write-back of the online number to load
 * start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class SerialNumberLoadMessageGeneratorPlusPlc : SerialNumberLoadMessageGeneratorBase
    {  
        private const string SerialNumberMatchesFeedbackMessageId = "S7FLS_SUC_SerialNumberMatches";
        private const string SerialNumberDoesNotMatchFeedbackMessageId = "S7FLS_WARN_SerialNumberDoesNotMatch";
        public const string MatchingSerialNumberCategoryId = "MatchingSerialNumberCategory";
        public const string SerialNumberDoesNotMatchCategoryId = "SerialNumberDoesNotMatchCategory";

        public SerialNumberLoadMessageGeneratorPlusPlc(ICommandProcessor commandProcessor,
            Func<ICoreObject, IFLoadServiceNotifications> downloadFLoadServiceNotifications) : base(commandProcessor, downloadFLoadServiceNotifications)
        {
        }

        /// <summary>
        /// Generates the Serial Number LoadMessageCategoryLine and only the serial number, because on plus plc's there
        /// will be only one serial number.
        /// </summary>
        public override void GenerateLoadPreviewMessageForMatchingSerialNumbers(
            IEnumerable<string> onlineSerialNumbers, ILoadServiceData loadServiceData)
        {
            // First() throws InvalidOperationException on an empty list; this path adds no child
            // messages and does not call InitBaseMembers.
            string onlineSerialNumber = onlineSerialNumbers.First();
            GenerateSerialNumberCategoryLineAndLogMessage(
                loadServiceData, SerialNumberMatchesFeedbackMessageId,
                MatchingSerialNumberCategoryId, SerialNumberCallback, new[]{onlineSerialNumber});
        }

        /// <summary>
        /// Generates the Serial Number LoadMessageCategoryLine and sets the mismatching serial numbers.
        /// </summary>
        public override void GenerateLoadPreviewMessageForDifferentSerialNumbers(
            IEnumerable<string> onlineSerialNumbers, IEnumerable<string> saeSerialNumbers,
            ILoadServiceData loadServiceData)
        {
            // Must come before the messages below, because they read OnlineSerialNumbers and
            // SaeSerialNumbers, which this call fills from the passed sequences.
            InitBaseMembers(onlineSerialNumbers, saeSerialNumbers, loadServiceData);
            ILoadMessageCategoryLine serialDoesNotMatchCategoryLine = GenerateSerialNumberCategoryLineAndLogMessage(
                loadServiceData,
                SerialNumberDoesNotMatchFeedbackMessageId,
                SerialNumberDoesNotMatchCategoryId, SerialNumberCallback);

            // The message parameter is empty because there is no count to show, unlike the
            // two-number generator; the online message comes first, then the offline one, both at
            // CriticalWarningCritical.
            AddSaeAndOnlineSerialNumberMessages(loadServiceData, serialDoesNotMatchCategoryLine,
                string.Empty, OnlineSerialNumbers.First(), SaeSerialNumbers.First(), SerialNumberCallback);

        }

        protected override string SerialNumberWasConfirmedFeedbackMessageId => "S7FLS_SUC_SerialNumberWasConfirmed";
        protected override void WriteSerialNumbersBackToSae(List<string> onlineSerialNumbers, IFCpu fCpu, ICommandProcessor commandProcessor)
        {
            // Only the first online number is written back, with isSecondSerialNumber false.
            SendChangeSerialNumbersCommand(fCpu, commandProcessor, onlineSerialNumbers[0], false);
        }
    }
}
