// Stands in for the host framework's Siemens.Automation.CommonServices.IFeedbackContext: where
// messages are shown, under a title.
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    public interface IFeedbackContext : IDisposable
    {
        IMessageList ActiveMessageList { get; set; }
        IMessageCell LastMessage { get; }
        string Name { get; set; }
        bool SilentMode { get; set; }
        string Title { get; }
        IMessageList CreateMessageList();
        void FlushDelayed(IMessageCell messageCell, DisplayStrategy displayStrategy);
        void FlushDelayed(DisplayStrategy displayStrategy);
        bool GetShallAddToMessageList(MessageClass messageClass);
        bool GetShallDisplayMessageBox(MessageClass messageClass);
        IMessageList InitActiveMessageList();
        IFeedbackContext CreateSubcontext();
        void LanguageHasBeenSwitched();
        void SetShallAddToMessageList(bool newValue);
        void SetShallAddToMessageList(MessageClass messageClass, bool newValue);
        void SetShallDisplayMessageBox(bool newValue);
        void SetShallDisplayMessageBox(MessageClass messageClass, bool newValue);
        void SetTitle(string id, Type resourceClass, params object[] parameters);
        void EndMassLog();
        void FlushMassLog();
        void StartMassLog();
        void MakeMessageListViewsVisible();
        MultiLanguageString TitleMultiLanguageString { get; set; }

        IMessageCell Log(string feedbackServiceId, string messageId, DisplayStrategy displayStrategy = default(DisplayStrategy), MessageCellParameters parameters = null);
        IMessageCell Log(string feedbackServiceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters parameters,
            string[] attributes = null, IMessageCell parentCell = null);

        IMessageCell LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText,
            MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin);

        IMessageCell LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText,
            MultiLanguageString detailedText, bool isPGMsg, ILocationNavigator messageOrigin, int helpId,
            string helpFile, bool isInspectorMessage, MultiLanguageString checkboxLabel, string buttonCombination,
            int buttonDefault, int selectionIfInvisible, MultiLanguageString[] buttons);

        IMessageCell LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText,
            MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin, int helpId,
            string helpFile, bool doNotShowAgainCheckBox, MultiLanguageString checkboxLabel, string buttonCombination,
            int buttonDefault, int selectionIfInvisible, MultiLanguageString[] buttons, string[] attributes, IMessageCell parentCell);

        void RegisterMessageListView(IMessageListView messageListView);
        void UnregisterMessageListView(IMessageListView messageListView);

        /// <summary>While the returned gate is open, messages are logged in bulk.</summary>
        IBulkLoggingGate CreateBulkLoggingGate();
    }
}
