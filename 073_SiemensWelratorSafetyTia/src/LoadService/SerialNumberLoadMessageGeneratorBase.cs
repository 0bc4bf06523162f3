using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Builds the serial number category line and, once the user confirms a mismatch, writes the
    /// online numbers into the project when the load starts. Subclasses decide how many numbers
    /// there are.
    /// </summary>
    internal abstract class SerialNumberLoadMessageGeneratorBase
    {
        public const string SerialNumberHeadlineId = "SerialNumberHeadlineId";

        private const string FeedbackMessageNamespace = "FeedbackFLoadService";

        internal ILoadServiceData LoadServiceData { get; private set; }

        /// <summary>
        /// Starts empty so the property is never null before InitBaseMembers runs.
        /// </summary>
        protected List<string> OnlineSerialNumbers { get; private set; } = Enumerable.Empty<string>().ToList();

        protected List<string> SaeSerialNumbers { get; private set; } = Enumerable.Empty<string>().ToList();

        /// <summary>
        /// Resolved again on each access through the factory, so subscribe and unsubscribe only
        /// pair up if the factory returns the same notifications object for the same controller.
        /// </summary>
        private IFLoadServiceNotifications Notifications =>
            m_DownloadFLoadServiceNotifications.Invoke(LoadServiceData.LoadServiceOfflineTargetData.FCpu.ExtractEncapsulatedCoreObject());

        private readonly ICommandProcessor m_CommandProcessor;
        private readonly Func<ICoreObject, IFLoadServiceNotifications> m_DownloadFLoadServiceNotifications;

        public abstract void GenerateLoadPreviewMessageForMatchingSerialNumbers(
            IEnumerable<string> onlineSerialNumbers, ILoadServiceData loadServiceData);

        public abstract void GenerateLoadPreviewMessageForDifferentSerialNumbers(
            IEnumerable<string> onlineSerialNumbers, IEnumerable<string> saeSerialNumbers, ILoadServiceData loadServiceData);
    
        protected abstract void WriteSerialNumbersBackToSae(
            List<string> onlineSerialNumbers, IFCpu fCpu, ICommandProcessor commandProcessor);

#region Message IDs
        public const string SaeSerialNumberInformationMessage = "SAESerialNumberInformationMessage";
        public const string OnlineSerialNumberInformationMessage = "OnlineSerialNumberInformationMessage";
        #endregion

        protected SerialNumberLoadMessageGeneratorBase(ICommandProcessor commandProcessor,
            Func<ICoreObject, IFLoadServiceNotifications> downloadFLoadServiceNotifications)
        {
            m_CommandProcessor = commandProcessor;
            m_DownloadFLoadServiceNotifications = downloadFLoadServiceNotifications;
        }

        protected void InitBaseMembers(IEnumerable<string> onlineSerialNumbers, IEnumerable<string> saeSerialNumbers, ILoadServiceData loadServiceData)
        {
            LoadServiceData = loadServiceData;
            // The lists are copied, so later changes to the passed sequences do not affect what is
            // written back.
            OnlineSerialNumbers = onlineSerialNumbers.ToList();
            SaeSerialNumbers = saeSerialNumbers.ToList();
        }

        /// <summary>
        /// This creates the Serial Number LoadMessageCategoryLine and sets all parameters, that are the same for every serial number.
        /// </summary>
        protected ILoadMessageCategoryLine GenerateSerialNumberCategoryLineAndLogMessage(ILoadServiceData loadServiceData, string logMessageId, string categoryId, CheckAgain callback, string[] parameters = null)
        {
            // A single empty string is passed when there are no parameters, so the log and
            // category always get at least one parameter.
            string[] parameterList = parameters ?? new[] { "" };
            LogSerialNumberGeneralInspectorWindowMessage(logMessageId, loadServiceData.MessagePathFactory.FeedbackContext, loadServiceData, parameterList);
            return GetOrCreateSerialNumberLoadMessageCategoryLine(loadServiceData, categoryId, parameterList, callback);
        }

        /// <summary>
        /// Creates and shows up the Serial Number LoadMessageCategoryLine.
        /// </summary>
        private ILoadMessageCategoryLine GetOrCreateSerialNumberLoadMessageCategoryLine(ILoadServiceData loadServiceData, string categoryId, string[] parameters, CheckAgain callback)
        {
            // Only one serial number line exists per headline. If it already exists, the given
            // category ID, parameters and callback are ignored.
            return loadServiceData.LoadMessageHeadline[SerialNumberHeadlineId] ??
                   loadServiceData.LoadMessageHeadline.AddCategoryLine(SerialNumberHeadlineId,
                       FailsafeLoadService.MessageNamespace, categoryId, parameters, callback);
        }

        /// <summary>
        /// This adds the Offline and Online Serial Number messages to the generated LoadMessageCategoryLine.
        /// Confirmation callbacks are only needed for these messages.
        /// </summary>
        protected void AddSaeAndOnlineSerialNumberMessages(ILoadServiceData loadServiceData,
            ILoadMessageCategoryLine serialNumberCategoryLine, string messageParameter, string onlineSerialNumber,
            string saeSerialNumber, CheckAgain callBack)
        {
            // Both messages start as critical, so the load stays blocked until the confirmation
            // callback changes the status.
            AddMessageToCategoryAndSetReadyForLoadToCriticalDecision(loadServiceData, serialNumberCategoryLine,
                OnlineSerialNumberInformationMessage, messageParameter, onlineSerialNumber, callBack);
            AddMessageToCategoryAndSetReadyForLoadToCriticalDecision(loadServiceData, serialNumberCategoryLine,
                SaeSerialNumberInformationMessage, messageParameter, saeSerialNumber, callBack);
        }

        private static void AddMessageToCategoryAndSetReadyForLoadToCriticalDecision(ILoadServiceData loadServiceData,
            ILoadMessageCategoryLine serialNumberCategoryLine, string messageId, string messageParameter,
            string serialNumber, CheckAgain callback)
        {
            // A null serial number is shown as an empty string.
            string[] parameterArray = {messageParameter, serialNumber ?? string.Empty};
            serialNumberCategoryLine.AddMessage(loadServiceData.LoadConnection.OnlineTarget,
                FailsafeLoadService.MessageNamespace, messageId, parameterArray, callback)
                .ReadyForLoad = LoadMessageStatus.CriticalWarningCritical;
        }

        /// <summary>
        /// Sets the Load Status of all Serial Number messages and the messages itself depending on the sent LoadMessage.
        /// </summary>
        private void SetReadyForLoadForAllSerialNumberMessagesAndCategory(ILoadMessage senderLoadMessage,
            LoadMessageStatus readyForLoadMessageStatus)
        {
            // Sets the children first, then the parent. The status applies to the whole category,
            // not only to the sender.
            foreach (ILoadMessage childMessage in senderLoadMessage.LoadMessageList)
                childMessage.ReadyForLoad = readyForLoadMessageStatus;
            senderLoadMessage.ReadyForLoad = readyForLoadMessageStatus;
        }

        /// <summary>
        /// Subscribes various functions depending on the state of the Serial Number LoadMessage and returns the Status.
        /// </summary>
        private LoadMessageStatus SubscribeSerialNumberWriteBackDependingOnCheckState(ILoadMessage senderLoadMessage)
        {
            LoadMessageStatus newReadyForLoadMessageStatus = LoadMessageStatus.NoWarningNoLoad;
            // InputValue is parsed as a bool, so it must be "True" or "False" in any letter case,
            // or Parse throws FormatException. If checked, the load is no longer blocked. If
            // unchecked, it returns to critical.
            if (bool.Parse(senderLoadMessage.InputValue))
            {
                // Subscribed with a method group. If the box is checked twice, the handler is
                // added twice and the write-back runs twice on load start.
                Notifications.OnLoadStarted += SetSerialnumberOnDownload;
                Notifications.OnLoadServiceCanBeDisposed += UnregisterSetSerialnumber;
            }
            else
            {
                // Removing a handler that was never added does nothing, so unchecking without
                // checking first is harmless.
                Notifications.OnLoadStarted -= SetSerialnumberOnDownload;
                Notifications.OnLoadServiceCanBeDisposed -= UnregisterSetSerialnumber;
                newReadyForLoadMessageStatus = LoadMessageStatus.CriticalWarningCritical;
            }
            return newReadyForLoadMessageStatus;
        }

        /// <summary>
        /// This function is executed if a Load was started. To prevent unexpected behavior the Serial Number will only
        /// be written back when the <see cref="SerialNumberLoadMessageGeneratorBase"/> is initialized correctly. This
        /// means the function <see cref="SerialNumberLoadMessageDecision.GetOrCreateSerialNumberLoadPreviewMessages"/> 
        /// has to be called before.
        /// </summary>
        /// <param name="sender">Not needed as no task has to be done on the sender</param>
        /// <param name="args">Not needed as no task has to be performed on the arguments</param>
        private void SetSerialnumberOnDownload(object sender, LoadStartedNotificationEventArgs args)
        {
            // Relies on InitBaseMembers having run. Only the mismatch path subscribes this
            // handler, and that path sets LoadServiceData.
            WriteSerialNumbersBackToSae(OnlineSerialNumbers, LoadServiceData.LoadServiceOfflineTargetData.FCpu, m_CommandProcessor);
            LogSerialNumberGeneralInspectorWindowMessage(SerialNumberWasConfirmedFeedbackMessageId, LoadServiceData.MessagePathFactory.FeedbackContext, LoadServiceData, null);
            // Unsubscribes after the first load, so a later load does not write the numbers again.
            Notifications.OnLoadStarted -= SetSerialnumberOnDownload;
        }

        /// <summary>
        /// Detaches both handlers when the load service is disposed, so this generator is no longer
        /// called afterwards.
        /// </summary>
        private void UnregisterSetSerialnumber(object sender, OnLoadServiceCanBeDisposedEventArgs args)
        {
            Notifications.OnLoadStarted -= SetSerialnumberOnDownload;
            Notifications.OnLoadServiceCanBeDisposed -= UnregisterSetSerialnumber;
        }

        /// <summary>
        /// This function configures the <see cref="SerialNumberLoadMessageGeneratorBase"/> and sets the status of
        /// this LoadMessage.
        /// </summary>
        protected bool ConfigureSerialNumberWriteBackToSaeAndSetReadyForLoad(ILoadMessage senderLoadMessage)
        {
            LoadMessageStatus oldLoadMessageStatus = senderLoadMessage.ReadyForLoad;
            LoadMessageStatus newReadyForLoadMessageStatus =
                SubscribeSerialNumberWriteBackDependingOnCheckState(senderLoadMessage);

            SetReadyForLoadForAllSerialNumberMessagesAndCategory(senderLoadMessage, newReadyForLoadMessageStatus);

            // Returns true only when the status actually changed, for example from critical to no
            // warning.
            return oldLoadMessageStatus != senderLoadMessage.ReadyForLoad;
        }

        protected abstract string SerialNumberWasConfirmedFeedbackMessageId { get; }

        protected void SendChangeSerialNumbersCommand(IFCpu fCpu, ICommandProcessor commandProcessor, string serialNumber, bool isSecondSerialNumber)
        {
            if (fCpu == null)
                throw new ArgumentNullException(nameof(fCpu));

            if (serialNumber == null)
                throw new ArgumentNullException(nameof(serialNumber));

            ICommand command = commandProcessor.CreateCommand("S7FP.ChangeSerialNumber");
            command.Arguments.Add("ControllerTarget", fCpu.ExtractEncapsulatedCoreObject());
            command.Arguments.Add("SerialNumber", serialNumber); 
            command.Arguments.Add("IsSecondSerialNumber", isSecondSerialNumber);
            // Input validation is turned off for the numbers read online.
            command.Arguments.Add("RequiresInputValidation", false);
            commandProcessor.Execute(command);
        }

        /// <summary>
        /// This function is called by the <see cref="OnlineSerialNumberInformationMessage"/>.
        /// It determines whether the <see cref="SerialNumberLoadMessageGeneratorBase"/> has to be configured and sets
        /// the ready for load status of all <see cref="ILoadMessage"/>s.
        /// </summary>
        protected bool SerialNumberCallback(ILoadMessage senderLoadMessage)
        {
            // Only the online message's confirmation acts. The callback is attached to the offline
            // message too, but returns false there. The status is applied to the parent category
            // line.
            return senderLoadMessage.MessageId.Equals(OnlineSerialNumberInformationMessage) &&
                   ConfigureSerialNumberWriteBackToSaeAndSetReadyForLoad(senderLoadMessage.Parent);
        }

        /// <summary>
        /// Logs a message to the load messages category.
        /// </summary>
        private void LogSerialNumberGeneralInspectorWindowMessage(string messageId, IFeedbackContext feedbackContext, ILoadServiceData loadServiceData, string[] parameters)
        {
            // A null array is passed through unchanged.
            object[] messageCellParameters = parameters;
            MessageCellParameters messageCellParametersToInject = new MessageCellParameters(null, messageCellParameters);

            feedbackContext.Log(FeedbackMessageNamespace, messageId, DisplayStrategy.Category, messageCellParametersToInject, null,
                loadServiceData.MessagePathFactory.GetMessageCell((object)loadServiceData.LoadConnection.OfflineTarget as IBrowsable));
        }
    }
}
