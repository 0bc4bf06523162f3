/*
 * Adapts the convert logging interface onto an upgrade log. Each message goes to the wrapped
 * IUpgradeLog with its severity translated through a fixed map. The resource-based overload first
 * builds the multilingual text and then takes the same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Upgrade.DOL;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
    internal class ConvertLogFromUpgradeLog : IConvertLog
    {
        /// <summary>
        /// The upgrade log is required, so a null one fails at construction rather than on the
        /// first message.
        /// </summary>
        public ConvertLogFromUpgradeLog(IUpgradeLog upgradeLog)
        {
            if (upgradeLog == null)
            {
                throw new ArgumentNullException(nameof(upgradeLog));
            }
            m_UpgradeLog = upgradeLog;
        }

        public void LogMessage(MessageSeverity messageSeverity, MultilingualText message)
        {
            // A severity without an entry in the map throws KeyNotFoundException here instead of
            // being logged.
            m_UpgradeLog.LogMessage(m_SeverityMap[messageSeverity], message);
        }

        public void LogMessage(MessageSeverity messageSeverity, string resourceId, params string[] messageParams)
        {
            // Each string parameter is converted to MultilingualText before CreateText formats the
            // resource. A null params array makes Select throw.
            LogMessage(messageSeverity, FConvertMessages.CreateText(resourceId, messageParams.Select(z => (MultilingualText) z).ToArray()));
        }

        private readonly IUpgradeLog m_UpgradeLog;
        private readonly Dictionary<MessageSeverity, Lang.Upgrade.DOL.Severity> m_SeverityMap = new Dictionary<MessageSeverity, Lang.Upgrade.DOL.Severity>
                                                                                                {
                                                                                                    {MessageSeverity.Information, Lang.Upgrade.DOL.Severity.Information},
                                                                                                    {MessageSeverity.Internal, Lang.Upgrade.DOL.Severity.Internal},
                                                                                                    {MessageSeverity.Warning, Lang.Upgrade.DOL.Severity.Warning},
                                                                                                    {MessageSeverity.Error, Lang.Upgrade.DOL.Severity.Error}
                                                                                                };
    }
}
