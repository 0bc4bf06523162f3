/*
 * Keeps cross-reference data in step with object creation and deletion. For a created code block,
 * data block or user data type, the IECPL data source service fills that object's usages. For a
 * deleted object of any type, the service removes it. The service is loaded through the DLC
 * manager on each call. Every call ends by logging the notification, together with whether the
 * data source was touched. The constructor stores the working context and the notification buffer
 * in the WorkingContext and NotificationBuffer properties, and AnalyzeModification reads both.
 */
namespace Siemens.Welrator.Lang.CrossReference.Services
{
    using System;

    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Automation.XRef.ExtensionContract.DataSource;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.CrossReference;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// <see cref="XRefCreateAndDeleteAnalyzer"/> is responsible to analyze the the model changes
    /// which were triggered by creating new entities or deleting the entities.
    /// </summary>
    public class XRefCreateAndDeleteAnalyzer : CreateAndDeleteModelAnalyzerBase
    {
        /// <inheritdoc/>
        public override NotificationType NotificationsType
        {
            // Both flags are combined with a bitwise OR, and the same value is passed to the
            // logging call.
            get { return NotificationType.ObjectCreated | NotificationType.ObjectDeleted; }
        }

        public XRefCreateAndDeleteAnalyzer(IWorkingContext workingContext, IecplXRefAnalyzerNotificationBuffer notificationBuffer)
        {
            WorkingContext = workingContext;
            NotificationBuffer = notificationBuffer;
        }

        /// <inheritdoc/>
        public override void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes, IXRefDataCollector dataCollector, IModelChanges modelChanges)
        {
            // Stays false for created objects of other types and for changes that are neither
            // creations nor deletions; the log records this.
            bool synchronized = false;

            // The change set is checked before the object, so when both are null the exception
            // names changes.
            if (changes == null)
            {
                throw new ArgumentNullException("changes");
            }

            if (modifiedObject == null)
            {
                throw new ArgumentNullException("modifiedObject");
            }

            // Creation is tested first; if a change reports both creation and deletion, only the
            // creation branch runs.
            if (changes.IsCreated)
            {
                // Only code blocks, data blocks and user data types are filled on creation.
                if (modifiedObject.IsTypeOf(typeof(CodeBlockData))
                    || modifiedObject.IsTypeOf(typeof(DataBlockData))
                    || modifiedObject.IsTypeOf(typeof(UserTypeData)))
                {
                    DlcIdExtensions.LoadByDlcId<IIECPL_XRefDataSourceService>(
                            WorkingContext.DlcManager,
                            DlcIds.Iecpl.CrossRef.XRefDataSource, true).FillUsages(modifiedObject, XrefModelChangeSynchronizeTypes.Object);
                    // Set only after FillUsages returns; if it throws, no notification is logged.
                    synchronized = true;
                }
            }
            else if (changes.IsDeleted)
            {
                // Deletion has no type filter, so every deleted object is passed to RemoveObject.
                DlcIdExtensions.LoadByDlcId<IIECPL_XRefDataSourceService>(
                    WorkingContext.DlcManager,
                    DlcIds.Iecpl.CrossRef.XRefDataSource, true)
                    .RemoveObject(modifiedObject);
                synchronized = true;
            }

            // Log the notifications
            IecplModelAnalyzerUtil.LogNotification(this, modifiedObject, changes, NotificationsType, synchronized);
        }
    }
}
