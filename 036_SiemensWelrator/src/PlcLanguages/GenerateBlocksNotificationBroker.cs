using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// The DLC that brokers the notifications of a block generation from sources: what the generation publishes for a target
    /// (its start, then its end) reaches the listeners of the source import notification (e.g. the editor controller, which
    /// closes the target's editors and reopens them afterwards).
    /// </summary>
    internal class GenerateBlocksNotificationBroker : DlcBase, IGenerateBlocksNotificationPublisher, ISourceImportNotification
    {
        public event EventHandler<SourceImportNotificationEventArgs> Notify;

        void IGenerateBlocksNotificationPublisher.Notify(ICoreObject target, bool started)
        {
            Notify?.Invoke(this, new SourceImportNotificationEventArgs(target, started));
        }
    }
}
