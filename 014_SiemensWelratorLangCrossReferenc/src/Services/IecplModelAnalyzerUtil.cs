using System.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>What the cross-reference's model analyzers of the PLC languages share: the log of the notifications they handle.</summary>
    internal static class IecplModelAnalyzerUtil
    {
        /// <summary>Logs which analyzer got which change of which object, and whether it synchronized the cross-reference data.</summary>
        public static void LogNotification(object analyzer, ICoreObject modifiedObject, IObjectChanges changes, NotificationType notificationType, bool synchronized)
        {
            string change = changes == null ? "none" : changes.IsCreated ? "created" : changes.IsDeleted ? "deleted" : "changed";
            Trace.WriteLine(string.Format("{0} ({1}): {2} {3}, synchronized: {4}",
                analyzer?.GetType().Name, notificationType, modifiedObject?.GetName(), change, synchronized), "XRef");
        }
    }
}
