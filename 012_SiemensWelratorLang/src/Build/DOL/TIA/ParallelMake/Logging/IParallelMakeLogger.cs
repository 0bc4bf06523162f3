using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.DOLInternal;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging
{
    /// <summary>
    /// Adds make-specific message cells and an error and warning state on top of the compile
    /// logger.
    /// </summary>
    internal interface IParallelMakeLogger : ITiaCompileLogger
    {
        IFeedbackContext FeedbackContext { get; }

        /// <summary>
        /// Removes existing <see cref="ICompileLogger"/> type message cells related to <see cref="blockName"/>
        /// if they exist. After removal creates new message cell of type <see cref="ICompileLogger"/>.
        /// <remarks>
        /// If performance is an issue, you should rather consider to use <see cref="ICompileLogger"/> directly.
        /// </remarks>
        /// </summary>
        ICompileLogger GetOrCreateCompileLogger(string blockName);

        IMessagePathFactory MessagePathFactory { get; }

        bool HasErrors { get; }
        bool HasWarnings { get; }

        /// <summary>
        /// Writes a message directly beneath the given parent message cell.
        /// </summary>
        IMessageCell LogDirect(MessageClass type, int serviceId, int messageId, string coreText,
            IMessageCell parentMessageCell);

        void LogAllBlocksUpToDate(IParallelMakeSelection selection);

        /// <summary>
        /// Shows a message box and returns its message cell.
        /// </summary>
        IMessageCell DisplayMessageBox(string serviceId, string messageId, MessageCellParameters parameters);

        /// <summary>
        /// Returns the shared error or warning message cell, creating it on first use.
        /// </summary>
        IMessageCell GetOrCreateGeneralErrorsMessageCell();

        IMessageCell GetOrCreateGeneralWarningsMessageCell();
    }
}
