/*
 * Supplies a message-cell link label that navigates to a named persistent log file when clicked.
 * The constructor resolves the target once: it loads the log list provider through the working
 * context, takes the first log whose Filename equals the given name, wraps it in a
 * ReadableLogLocationNavigator, and wraps that in a LocationNavigatorPropertyAdapter. Each step in
 * that chain yields null when its input is missing, so a log that is not found leaves the adapter
 * null, and a click then does nothing. On a click, the adapter is asked for an ILocationNavigator,
 * and Goto runs only if CanGoto allows it.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration
{
    using System;
    using Automation.Basics;
    using Automation.Basics.Goto;
    using Automation.CommonServices;
    using Automation.CommonServices.PersistentLogging;

    internal class PersistenceLogFileLinkLabelDataContainer : IMessageCellUILinkLabelDataContainer
    {
        /// <summary>
        /// A null or empty file name throws ArgumentNullException. The working context is not
        /// checked here, yet construction already uses it to look up the log.
        /// </summary>
        internal PersistenceLogFileLinkLabelDataContainer(string logFileName, MultiLanguageString labelText, IWorkingContext workingContext)
        {
            if (string.IsNullOrEmpty(logFileName))
                throw new ArgumentNullException(nameof(logFileName));

            if (labelText == null)
                throw new ArgumentNullException(nameof(labelText));

            m_WorkingContext = workingContext;
            m_LogFileName = logFileName;
            m_LabelText = labelText;
            m_PropertyAdapter = CreateLocationNavigatorPropertyAdapter();
        }

        MultiLanguageString IMessageCellUILinkLabelDataContainer.MultiLanguageText => m_LabelText;

        Action IMessageCellUILinkLabelDataContainer.LinkClickedCallback =>
            () =>
            {
                StartLinkAction();
            };

        private LocationNavigatorPropertyAdapter CreateLocationNavigatorPropertyAdapter()
        {
            LocationNavigatorPropertyAdapter result = null;
            var locationNavigator = CreateLocationNavigator();
            if (locationNavigator != null)
            {
                result = new LocationNavigatorPropertyAdapter("Siemens.Automation.CommonServices.PersistenceInfo.History.LogFile", locationNavigator);
            }

            return result;
        }

        private ReadableLogLocationNavigator CreateLocationNavigator()
        {
            ReadableLogLocationNavigator result = null;
            IReadableLog readableLog = GetReadableLog();
            if (readableLog != null)
            {
                result = new ReadableLogLocationNavigator(readableLog);
            }

            return result;
        }

        private IReadableLog GetReadableLog()
        {
            var logListProvider = (ILogListProvider)m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.PersistentLogging.LogListProvider");

            if (logListProvider != null)
            {
                // string.Equals compares ordinally and case-sensitively, and the first matching
                // log is returned.
                foreach(IReadableLog log in logListProvider.Items)
                {
                    if (m_LogFileName.Equals(log.Filename))
                    {
                        return log;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs on each click and asks the adapter for the navigator again each time. A missing
        /// adapter, a missing navigator or a false CanGoto ends the action without any feedback.
        /// </summary>
        private void StartLinkAction()
        {
            if (m_PropertyAdapter != null)
            {
                var locationNavigator = m_PropertyAdapter.AccessService<ILocationNavigator>();

                if (locationNavigator != null)
                {
                    if (locationNavigator.CanGoto(m_WorkingContext))
                    {
                        locationNavigator.Goto(m_WorkingContext);
                    }
                }
            }
        }

        private readonly string m_LogFileName;
        private readonly MultiLanguageString m_LabelText;
        private readonly IWorkingContext m_WorkingContext;
        private readonly LocationNavigatorPropertyAdapter m_PropertyAdapter;
    }
}
