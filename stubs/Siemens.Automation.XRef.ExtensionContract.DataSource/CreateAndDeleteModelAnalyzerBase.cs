// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.DataSource class
// CreateAndDeleteModelAnalyzerBase: a model analyzer of the cross-reference that is given the objects created and
// deleted, with the working context and the buffer of notifications it works in.
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.XRef.ExtensionContract.DataSource
{
    public abstract class CreateAndDeleteModelAnalyzerBase
    {
        /// <summary>The notifications (created, deleted ...) the analyzer is given.</summary>
        public abstract NotificationType NotificationsType { get; }

        public IWorkingContext WorkingContext { get; protected set; }

        /// <summary>Where the notifications are kept until the analyzer runs.</summary>
        public object NotificationBuffer { get; protected set; }

        public abstract void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes, IXRefDataCollector dataCollector, IModelChanges modelChanges);
    }
}
