using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// Specialized context for compilation logging
    /// </summary>
    [PublicUse]
    public interface IMakeLogging
    {
        /// <summary>
        /// Gets the feedback service.
        /// </summary>
        IFeedbackService Feedback { get; }

        /// <summary>
        /// Gets the feedback context.
        /// </summary>
        IFeedbackContext FeedbackContext { get; }

        /// <summary>
        /// Gets the display strategy.
        /// </summary>
        DisplayStrategy DisplayStrategy { get; }

        /// <summary>
        /// Gets the root message (=summary message)
        /// </summary>
        IMessageCell RootMessage { get; }

        /// <summary>
        /// Gets the current block message.
        /// </summary>
        IMessageCell GetBlockMessage();

        /// <summary>
        /// Gets the parent message. (the cell under which the last logged message was inserted)
        /// </summary>
        IMessageCell ParentMessage { get; }

        /// <summary>
        /// Gets the summary error message cell.
        /// </summary>
        IMessageCell SummaryErrorMessage { get; }

        /// <summary>
        /// Gets the summary warning message cell.
        /// </summary>
        IMessageCell SummaryWarningMessage { get; }

        /// <summary>
        /// Logs the message using messageID with parameters
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="msgParams">params used to fill the message parameters => {Param}</param>
        /// <returns>the created feedback cell</returns>
        IMessageCell Log(string messageId, params object[] msgParams);

        /// <summary>
        /// Logs the message using message id with parameters
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="msgParams">The params.</param>
        /// <returns>the created feedback cell</returns>
        IMessageCell Log(string messageId, MessageCellParameters msgParams);

        /// <summary>
        /// Logs the message using messageID with parameters
        /// </summary>
        /// <param name="feedbackServiceId">The id of the feedback service to use.</param>
        /// <param name="messageId">The id of the message.</param>
        /// <param name="msgParams">The params.</param>
        /// <returns> the created feedback cell</returns>
        IMessageCell Log(string feedbackServiceId, string messageId, MessageCellParameters msgParams);

        /// <summary>
        /// Logs a single message.
        /// </summary>
        /// <param name="messageId">message ID</param>
        void LogSingleMessage(string messageId);
        /// <summary>
        /// Logs a single message.
        /// </summary>
        /// <param name="block">block to record this message for</param>
        /// <param name="messageId">message ID</param>
        void LogSingleMessage(IIECPLObject block, string messageId);

        /// <summary>
        /// logs additional messages for a block.
        /// </summary>
        /// <param name="block">The block to report this message for.</param>
        /// <param name="msg">The messages to report</param>
        void LogMessages(IIECPLObject block, System.Collections.Generic.IList<IMessageCell> msg);

        /// <summary>
        /// Logs the error message.
        /// </summary>
        /// <param name="msgId">The MSG ID.</param>
        /// <param name="msgParams">The msg parameters.</param>
        /// <returns>the current state (ERROR)</returns>
        MakeState LogError(string msgId, MessageCellParameters msgParams = null);


        /// <summary>
        /// Logs the error message.
        /// </summary>
        /// <param name="msgId">The MSG ID.</param>
        /// <param name="msgParams">The msg parameters.</param>
        /// <returns>the current state (ERROR)</returns>
        MakeState LogError(string msgId, ILocationNavigator locationNavigator, params object[] msgParams);

        /// <summary>
        /// Logs the error message.
        /// </summary>
        /// <param name="serviceId">The service ID.</param>
        /// <param name="msgId">The MSG ID.</param>
        /// <param name="parameter">The msg parameter.</param>
        /// <returns>the current state (ERROR)</returns>
        MakeState LogError(string serviceId, string msgId, MessageCellParameters parameter = null);

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="msgId">The MSG ID.</param>
        /// <param name="msgParams">The msg parameters.</param>
        /// <returns>the current state (WARNING)</returns>
        MakeState LogWarning(string msgId, MessageCellParameters msgParams = null);

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="msgId">The MSG ID.</param>
        /// <param name="msgParams">The msg parameters.</param>
        /// <returns>the current state (WARNING)</returns>
        MakeState LogWarning(string msgId, ILocationNavigator locationNavigator, params object[] msgParams);

        /// <summary>
        /// Generate error line for the last error caused by a network.
        /// </summary>
        /// <param name="block">The block to edit (if null we take the 'CurrentMakeItem')</param>
        /// <returns><see cref="ILocationNavigator"/> which represents the edited location </returns>
        ILocationNavigator EditObject(IIECPLObject block = null);


        /// <summary>
        /// Edits the network.
        /// </summary>
        /// <param name="block">The block to edit.</param>
        /// <param name="netId">The network id.</param>
        /// <param name="uid">The uid.</param>
        /// <returns><see cref="ILocationNavigator"/> which represents the edited location </returns>
        ILocationNavigator EditNetwork(ICodeBlock block, int netId, int uid);

        /// <summary>
        /// Gotos the PNV.
        /// </summary>
        /// <param name="block">The block to edit.</param>
        /// <param name="name">The name.</param>
        /// <returns><see cref="ILocationNavigator"/> which represents the edited location </returns>
        ILocationNavigator GotoPNV(IIECPLObject block = null, string name = null);

        /// <summary>
        /// Runs the command and returns the location navigator for the result.
        /// </summary>
        /// <param name="commandId">The command id.</param>
        /// <param name="locationText">The location text.</param>
        /// <param name="commandTarget">The command target.</param>
        /// <param name="commandArgs">The command args.</param>
        /// <returns><see cref="ILocationNavigator"/> which represents the edited location </returns>
        ILocationNavigator RunCommand(string commandId, MultiLanguageString locationText = null, object commandTarget = null, NameObjectCollection commandArgs = null);

        /// <summary>
        /// This is another variant of the Log method which allows not to insert the result into the report log.
        /// Instead the given log is appended directly to the make item.
        /// </summary>
        /// <param name="message">The message to log.</param>
        void Log(IMessageCell message);

        /// <summary>
        /// Logs additional messages for a block which have to be recorded later by
        /// 'RecordMessages'. If the block is a partname the messages are recorded by
        /// the parent but a PartName reference goes to the name of the partname.
        /// </summary>
        /// <param name="block">obect which should be prepared</param>
        /// <param name="msg">one or more messages</param>
        void RecordAdditionalMessages(ICoreObject block, System.Collections.Generic.IList<IMessageCell> msg);

        /// <summary>
        /// Logs an additional message for a block which have to be recorded later by
        /// 'RecordMessages'. If the block is a partname the messages are recorded by
        /// the parent but a PartName reference goes to the name of the partname.
        /// </summary>
        /// <param name="block">obect which should be prepared</param>
        /// <param name="msgId">The message ID.</param>
        /// <param name="locNav">The location navigator.</param>
        /// <param name="msgParams">Additional message parameters (e.g. "{Param}" )</param>
        void RecordAdditionalMessage(IIECPLObject block, string msgId, ILocationNavigator locNav = null, params object[] msgParams);
        
        /// <summary>
        /// Log all messages returned from the block interface doing compile.
        /// </summary>
        /// <param name="compileResult">Block interface compile result.</param>
        void LogBlockInterfaceMessages(CompileResult compileResult);
    }
}
