/*
 * Builds the serial number messages for H-system F-CPUs, reading two serial numbers at positions 0
 * and 1. A match adds one informational message per number. A mismatch stores the lists and adds
 * an online and an offline message per number, each with a confirmation callback. The callback
 * passes only messages whose text contains the first count, and the write-back after confirmation
 * sends two change commands, the second flagged as the second serial number.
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
    internal class SerialNumberLoadMessageGeneratorHFPlc : SerialNumberLoadMessageGeneratorBase
    {
        private const string SerialNumberMatchesFeedbackMessageIdHf = "S7FLS_SUC_SerialNumberMatchesHf";
        private const string SerialNumberDoesNotMatchFeedbackMessageIdHf = "S7FLS_WARN_SerialNumberDoesNotMatchHf";
        public const string MatchingSerialNumberCategoryHfId = "MatchingSerialNumberCategoryHf";
        public const string SerialNumberDoesNotMatchCategoryHfId = "SerialNumberDoesNotMatchCategoryHf";
        public const string MatchingSerialNumberMessage = "MatchingSerialNumberMessage";
        public const string ConfirmSerialNumberDoesNotMatchMessageHf = "ConfirmSerialNumberDoesNotMatchMessageHf";
        /// <summary>
        /// Passed as the count parameter of each message so the texts can tell the two numbers
        /// apart; the trailing space is part of the value and is what SerialNumberCallbackHf
        /// searches for in TargetText.
        /// </summary>
        private const string CountVariable1 = "1 ";
        private const string CountVariable2 = "2 ";

        public SerialNumberLoadMessageGeneratorHFPlc(ICommandProcessor commandProcessor,
            Func<ICoreObject, IFLoadServiceNotifications> downloadFLoadServiceNotifications) : base(commandProcessor, downloadFLoadServiceNotifications)
        {
        }

        public override void GenerateLoadPreviewMessageForMatchingSerialNumbers(
            IEnumerable<string> onlineSerialNumbers, ILoadServiceData loadServiceData)
        {
            ILoadMessageCategoryLine serialNumberCategoryLine =
                GenerateSerialNumberCategoryLineAndLogMessage(loadServiceData,
                    SerialNumberMatchesFeedbackMessageIdHf, MatchingSerialNumberCategoryHfId, SerialNumberCallbackHf);
            // ElementAt(1) throws ArgumentOutOfRangeException if the online list holds fewer than
            // two numbers, after the category line has already been logged and created.
            AddMatchingSerialNumberMessageHf(
                onlineSerialNumbers.ElementAt(0), CountVariable1, loadServiceData, serialNumberCategoryLine);
            AddMatchingSerialNumberMessageHf(
                onlineSerialNumbers.ElementAt(1), CountVariable2, loadServiceData, serialNumberCategoryLine);
        }

        public override void GenerateLoadPreviewMessageForDifferentSerialNumbers(
            IEnumerable<string> onlineSerialNumbers, IEnumerable<string> saeSerialNumbers,
            ILoadServiceData loadServiceData)
        {
            // Stores the lists and load data so that the write-back on load start uses these
            // online numbers and this load's F-CPU.
            InitBaseMembers(onlineSerialNumbers, saeSerialNumbers, loadServiceData);
            ILoadMessageCategoryLine serialDoesNotMatchCategoryLine = GenerateSerialNumberCategoryLineAndLogMessage(
                loadServiceData,
                SerialNumberDoesNotMatchFeedbackMessageIdHf,
                SerialNumberDoesNotMatchCategoryHfId, SerialNumberCallbackHf);

            // Each call adds an online and an offline message, so the line ends up with four
            // messages that all start at CriticalWarningCritical.
            AddMessagesForDifferentSerialNumbers(loadServiceData, serialDoesNotMatchCategoryLine,
                onlineSerialNumbers.ElementAt(0), saeSerialNumbers.ElementAt(0), CountVariable1);
            AddMessagesForDifferentSerialNumbers(loadServiceData, serialDoesNotMatchCategoryLine,
                onlineSerialNumbers.ElementAt(1), saeSerialNumbers.ElementAt(1), CountVariable2);
        }

        private void AddMessagesForDifferentSerialNumbers(ILoadServiceData loadServiceData,
            ILoadMessageCategoryLine serialDoesNotMatchCategoryLine, string onlineSerialNumber, string saeSerialNumber,
            string countVariable)
        {
            AddSaeAndOnlineSerialNumberMessages(loadServiceData, serialDoesNotMatchCategoryLine,
                countVariable, onlineSerialNumber, saeSerialNumber, SerialNumberCallbackHf);
        }

        private void AddMatchingSerialNumberMessageHf(string onlineSerialNumber, string countVariable,
            ILoadServiceData loadServiceData, ILoadMessageCategoryLine serialMatchesCategoryLine)
        {
            // The count appears twice, so the first number X gives the parameters "1 ", "1 ", "X",
            // and a null serial number is shown as empty text.
            var parameterArray = new[] { countVariable, countVariable, onlineSerialNumber ?? string.Empty };
            serialMatchesCategoryLine.AddMessage(loadServiceData.LoadConnection.OnlineTarget,
                FailsafeLoadService.MessageNamespace,
                MatchingSerialNumberMessage, parameterArray);
        }

        protected override string SerialNumberWasConfirmedFeedbackMessageId => "S7FLS_SUC_SerialNumberWasConfirmedHf";

        private bool SerialNumberCallbackHf(ILoadMessage senderLoadMessage)
        {
            // Both message pairs share this callback, but only a message whose TargetText contains
            // "1 " gets through, so a confirmation on the first pair configures the write-back of
            // both numbers; the base callback also requires the online message id.
            return senderLoadMessage.TargetText.Contains(CountVariable1) && SerialNumberCallback(senderLoadMessage);
        }

        protected override void WriteSerialNumbersBackToSae(List<string> onlineSerialNumbers, IFCpu fCpu, ICommandProcessor commandProcessor)
        {
            // Index 0 is sent with isSecondSerialNumber false and index 1 with true, both through
            // the same command processor.
            SendChangeSerialNumbersCommand(fCpu, commandProcessor, onlineSerialNumbers[0], false);
            SendChangeSerialNumbersCommand(fCpu, commandProcessor, onlineSerialNumbers[1], true);
        }
    }
}
