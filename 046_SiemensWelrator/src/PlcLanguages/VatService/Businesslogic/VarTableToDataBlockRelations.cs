using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.Model.DB.Internal;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using NotificationType = Siemens.Automation.ObjectFrame.Notification.NotificationType;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// Class deals with the relations from VarTable lines to data blocks.
    /// </summary>
    /// <remarks>
    /// A VarTable session gets its data from memory cells in the PLC.
    /// The memory cells are addressed with an absolute address or with the symbolic address of a data block as full qualified name plus the variable name.
    /// All recognized DataBlocks (=BlockItf) are observed.
    /// The compare state of the referenced DataBlocks is used for initiating an update of the display in the view and the monitoring.
    /// </remarks>
    internal class VarTableToDataBlockRelations : IDisposable
    {
        #region Members

        /// <summary>
        /// The VarTable which is using this class.
        /// </summary>
        private VarTableInterfaceImplementation m_VarTable;

        /// <summary>
        /// The relation table from a data block to the variable table lines using the content of the data block.
        /// </summary>
        private Dictionary<ICoreObject, List<VarLine>> m_DataBlockUsedInVarLineReferences;

        /// <summary>
        /// The last available compare state of the data block related to the offline/online consistency check.
        /// </summary>
        private Dictionary<ICoreObject, OnlineCompareState> m_DataBlockLastOnlineCompareState;

        /// <summary>
        /// The notification list for the used data blocks.
        /// The notifications are used for marking monitoring values as dirty.
        /// </summary>
        private Dictionary<ICoreObject, List<NotificationId>> m_DataBlockNotifications;

        /// <summary>
        /// The online/offline consistency checker for the used data blocks.
        /// </summary>
        private Dictionary<ICoreObject, IOfflineOnlineStatus> m_OfflineOnlineComparers;

        /// <summary>
        /// Event to watch if a data block is deleted in the project.
        /// </summary>
        private ModelChangedNotificationHandler m_DataBlockCoreObjectDeletedEvent;

        /// <summary>
        /// Event to forward a compare status change of a used data block.
        /// </summary>
        private Action m_CompareStateChangedEvent;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the VarTable which is using this class.
        /// </summary>
        internal VarTableInterfaceImplementation Table
        {
            get { return m_VarTable; }
        }

        /// <summary>
        /// Gets the VatService which is using this class.
        /// </summary>
        internal VatService Service
        {
            // Null once Dispose has cleared the table.
            get { return Table == null ? null : Table.Service; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the VarTableToDataBlockRelations class.
        /// </summary>
        /// <param name="table">The VarTable object using this object.</param>
        /// <param name="onCompareStateChanged">Delegate used to signal a compare state change offline/online.</param>
        public VarTableToDataBlockRelations(VarTableInterfaceImplementation table, Action onCompareStateChanged)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            // The delegate is invoked at the end of UpdateOnlineJobsInAttachedVarTable without a
            // null check, so it is required here.
            if (onCompareStateChanged == null)
            {
                throw new ArgumentNullException("onCompareStateChanged");
            }

            m_VarTable = table;
            m_DataBlockCoreObjectDeletedEvent = OnCoreObjectDeleted;
            m_CompareStateChangedEvent = onCompareStateChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a new reference from a variable table line to a data block for any reason.
        /// </summary>
        /// <param name="dataBlock">The data block to reference with a variable table line.</param>
        /// <param name="line">The variable table line.</param>
        internal void AddVarLineToDataBlockReference(ICoreObject dataBlock, VarLine line)
        {
            if (dataBlock == null)
            {
                return;
            }

            if (line == null)
            {
                return;
            }

            // Blocks that are being deleted, or are already deleted, are never tracked, so no
            // subscriptions are made on them.
            if (dataBlock.IsDeleting || dataBlock.IsDeleted)
            {
                return;
            }

            if (m_DataBlockUsedInVarLineReferences == null)
            {
                m_DataBlockUsedInVarLineReferences = new Dictionary<ICoreObject, List<VarLine>>();
            }

            // No entry for this data block?
            if (!m_DataBlockUsedInVarLineReferences.ContainsKey(dataBlock))
            {
                // Only the first line for a block subscribes the events and takes a state
                // snapshot. Later lines are only appended, so each block gets a single
                // subscription set.
                List<VarLine> lineList = new List<VarLine>();
                lineList.Add(line);
                m_DataBlockUsedInVarLineReferences.Add(dataBlock, lineList);
                SignInEvents(dataBlock);
                // If StatusChanged fires before this snapshot exists,
                // UpdateOnlineJobsInAttachedVarTable ignores it because no last state is stored
                // yet.
                AddDataBlockToLastCompareStates(dataBlock);

                return;
            }

            // No value for the line key available
            if (!m_DataBlockUsedInVarLineReferences[dataBlock].Contains(line))
            {
                // The same line is stored once per block. Adding it again is ignored.
                m_DataBlockUsedInVarLineReferences[dataBlock].Add(line);
            }
        }

        /// <summary>
        /// Removes a reference from a variable table line to a data block (what type of reference ever).
        /// </summary>
        /// <param name="line">The variable table line.</param>
        internal void RemoveDataBlockVarLineReference(VarLine line)
        {
            if (line == null)
            {
                return;
            }

            if (m_DataBlockUsedInVarLineReferences == null)
            {
                return;
            }

            // Find the data block related to this line
            ICoreObject dataBlock = FindDataBlockForLine(line);
            if (dataBlock == null)
            {
                return;
            }

            if (m_DataBlockUsedInVarLineReferences.ContainsKey(dataBlock))
            {
                List<VarLine> lineList = m_DataBlockUsedInVarLineReferences[dataBlock];
                if (lineList.Contains(line))
                {
                    lineList.Remove(line);
                }

                // With the last line gone, the block's subscriptions, comparer and stored state
                // are all released.
                if (lineList.Count == 0)
                {
                    SignOutEvents(dataBlock);
                    m_DataBlockUsedInVarLineReferences.Remove(dataBlock);
                    // Must follow the Remove above; see RemoveDataBlockFromLastCompareStates.
                    RemoveDataBlockFromLastCompareStates(dataBlock);
                }
            }
        }

        /// <summary>
        /// Maintenance task: Add the data block to the store of last compare states.
        /// </summary>
        /// <param name="dataBlock">The data block to maintain the compare state.</param>
        private void AddDataBlockToLastCompareStates(ICoreObject dataBlock)
        {
            if (m_DataBlockLastOnlineCompareState == null)
            {
                m_DataBlockLastOnlineCompareState = new Dictionary<ICoreObject, OnlineCompareState>();
            }

            // No entry for the data block
            if (!m_DataBlockLastOnlineCompareState.ContainsKey(dataBlock))
            {
                // A block whose comparer is missing or not valid, or whose details are null,
                // starts as None.
                OnlineCompareState dataBlockOnlineState = OnlineCompareState.None;
                IOfflineOnlineStatus comparer = OfflineOnlineCompare.GetComparer(dataBlock);
                if (comparer != null && comparer.StateValid)
                {
                    IOfflineOnlineStatusDetails statusDetails = comparer.StatusDetails;
                    if (statusDetails != null)
                    {
                        dataBlockOnlineState = statusDetails.CompareState;

                        // New rule: In online scenarios, sometimes the offline/online compare state UnmodifiedS7Optimized is not immediately set. In such a case return OnlineUnmodified (which is the DEF value).
                        if (dataBlockOnlineState == OnlineCompareState.UnmodifiedS7Optimized && VarAddress.IsStatusPossible(comparer))
                        {
                            dataBlockOnlineState = OnlineCompareState.OnlineUnmodified;
                        }
                    }
                }

                m_DataBlockLastOnlineCompareState.Add(dataBlock, dataBlockOnlineState);
            }
        }

        /// <summary>
        /// Maintenance task: Update the last compare state of the data block.
        /// </summary>
        /// <param name="dataBlock">The data block to update the last compare state.</param>
        /// <param name="compareState">The new compare state.</param>
        private void UpdateDataBlockLastCompareState(ICoreObject dataBlock, OnlineCompareState compareState)
        {
            if (dataBlock == null)
            {
                return;
            }

            // Only existing entries are overwritten. A block that is no longer referenced never
            // gets a state back.
            if (m_DataBlockUsedInVarLineReferences.ContainsKey(dataBlock) && m_DataBlockLastOnlineCompareState.ContainsKey(dataBlock))
            {
                m_DataBlockLastOnlineCompareState[dataBlock] = compareState;
            }
        }

        /// <summary>
        /// Maintenance task: Remove the entry of the data block from the store of last compare states.
        /// </summary>
        /// <param name="dataBlock">The data block to remove from the store.</param>
        private void RemoveDataBlockFromLastCompareStates(ICoreObject dataBlock)
        {
            if (dataBlock == null)
            {
                return;
            }

            // No entry from the data block
            if (!m_DataBlockUsedInVarLineReferences.ContainsKey(dataBlock))
            {
                if (m_DataBlockLastOnlineCompareState.ContainsKey(dataBlock))
                {
                    m_DataBlockLastOnlineCompareState.Remove(dataBlock);
                }
            }
        }

        #region IDisposable

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finds the data block for the variable line in the store of the data blocks.
        /// </summary>
        /// <param name="line">The variable line.</param>
        /// <returns>Returns the data block.</returns>
        /// <remarks>
        /// We changed the relation from the an instance of the class VarLine to the instance of the data block.
        /// In some project scenarios the data provided by the message were the data block instance are missing.
        /// We have to search by its self in the used data blocks for the instance used in the messages.
        /// </remarks>
        private ICoreObject FindDataBlockForLine(VarLine line)
        {
            if (m_DataBlockUsedInVarLineReferences == null)
            {
                return null;
            }

            foreach (KeyValuePair<ICoreObject, List<VarLine>> pair in m_DataBlockUsedInVarLineReferences)
            {
                if (pair.Value.Contains(line))
                {
                    return pair.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="cleanManagedResources">If True clean this else do not.</param>
        protected void Dispose(bool cleanManagedResources)
        {
            if (cleanManagedResources)
            {
                if (m_DataBlockUsedInVarLineReferences != null)
                {
                    // SignOutEvents changes m_DataBlockNotifications and m_OfflineOnlineComparers,
                    // not the key collection enumerated here.
                    Dictionary<ICoreObject, List<VarLine>>.KeyCollection keys = m_DataBlockUsedInVarLineReferences.Keys;
                    foreach (ICoreObject coreObject in keys)
                    {
                        SignOutEvents(coreObject);
                    }

                    m_DataBlockUsedInVarLineReferences.Clear();
                    m_DataBlockUsedInVarLineReferences = null;
                }

                if (m_DataBlockLastOnlineCompareState != null)
                {
                    m_DataBlockLastOnlineCompareState.Clear();
                    m_DataBlockLastOnlineCompareState = null;
                }

                // After this, Table and Service are null, and OnCoreObjectDeleted returns early.
                m_VarTable = null;
            }
        }

        #endregion

        #region Event Watch

        /// <summary>
        /// This method is called at adding the first variable table line referencing the data block.
        /// </summary>
        /// <param name="dataBlock">The data block used by a line.</param>
        /// <remarks>
        /// This method has no effect at the second and following variable lines to this data block.
        /// </remarks>
        private void SignInEvents(ICoreObject dataBlock)
        {
            if (dataBlock == null)
            {
                return;
            }

            if (m_DataBlockNotifications == null)
            {
                m_DataBlockNotifications = new Dictionary<ICoreObject, List<NotificationId>>();
            }

            if (!m_DataBlockNotifications.ContainsKey(dataBlock))
            {
                m_DataBlockNotifications.Add(dataBlock, new List<NotificationId>());
            }

            // Sign-In for the last event in the project tree for the data block
            m_DataBlockNotifications[dataBlock].Add(Service.NotificationService.SubscribeNotification(NotificationType.LastChanged, ModelChangeTypes.ObjectChanged, dataBlock, m_DataBlockCoreObjectDeletedEvent));

            if (m_OfflineOnlineComparers == null)
            {
                m_OfflineOnlineComparers = new Dictionary<ICoreObject, IOfflineOnlineStatus>();
            }

            IOfflineOnlineStatus comparer = null;

            // A null comparer is cached as well, so the lookup is not repeated. In that case no
            // StatusChanged handler is attached.
            if (!m_OfflineOnlineComparers.TryGetValue(dataBlock, out comparer))
            {
                comparer = OfflineOnlineCompare.GetComparer(dataBlock);
                m_OfflineOnlineComparers[dataBlock] = comparer;
            }

            if (comparer == null)
            {
                return;
            }

            comparer.StatusChanged += OfflineOnlineComparerOnCompareStateChanged;
        }

        /// <summary>
        /// This method is called at removing the last variable table line referencing the data block.
        /// The signing out from the events of this data block.
        /// </summary>
        /// <param name="dataBlock">The data block not used any longer by any line.</param>
        private void SignOutEvents(ICoreObject dataBlock)
        {
            if (dataBlock == null)
            {
                return;
            }

            if (m_DataBlockNotifications == null)
            {
                return;
            }

            if (!m_DataBlockNotifications.ContainsKey(dataBlock))
            {
                return;
            }

            if (m_DataBlockNotifications[dataBlock] == null)
            {
                m_DataBlockNotifications.Remove(dataBlock);
                return;
            }

            for (int i = 0; i < m_DataBlockNotifications[dataBlock].Count; i++)
            {
                Service.NotificationService.UnsubscribeNotification(m_DataBlockNotifications[dataBlock][i]);
            }

            m_DataBlockNotifications.Remove(dataBlock);

            if (m_OfflineOnlineComparers != null)
            {
                IOfflineOnlineStatus comparer = null;
                m_OfflineOnlineComparers.TryGetValue(dataBlock, out comparer);
                if (comparer != null)
                {
                    // Removes the handler attached in SignInEvents. Delegate equality uses the
                    // same method on this instance.
                    comparer.StatusChanged -= OfflineOnlineComparerOnCompareStateChanged;
                }

                m_OfflineOnlineComparers.Remove(dataBlock);
            }
        }

        #endregion

        #region Eventhandlers

        /// <summary>
        /// Method which will be called if a data block is deleted.
        /// </summary>
        /// <param name="notificationType">NotificationType</param>
        /// <param name="modelChangeTypes">ModelChangeTypes</param>
        /// <param name="modelChanges">Notification parameters.</param>
        private void OnCoreObjectDeleted(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // The subscription in SignInEvents uses LastChanged and ObjectChanged, so these checks
            // throw only if the handler is wired to a different notification.
            if (notificationType != NotificationType.LastChanged)
            {
                throw new VatServiceInvalidOperationException("OnCoreObjectDeleted cannot be executed for NotificationType " + notificationType.ToString() + ".");
            }

            if ((modelChangeTypes & ModelChangeTypes.ObjectChanged) == 0) // No object changed at the signed notification
            {
                throw new VatServiceInvalidOperationException("OnCoreObjectDeleted cannot be executed for ModelChangeType " + modelChangeTypes.ToString() + ".");
            }

            if (modelChanges == null)
            {
                throw new ArgumentNullException("modelChanges", "OnCoreObjectDeleted cannot be executed of the argument modelChanges is null.");
            }

            // Notifications can still arrive after Dispose has cleared m_VarTable, or while the
            // table is being torn down.
            if (Table == null)
            {
                return;
            }

            if (Table.IsDisposed || Table.IsDisposing)
            {
                return;
            }

            if (m_DataBlockUsedInVarLineReferences == null)
            {
                return;
            }

            // Matches are collected first because SignOutEvents removes keys from
            // m_DataBlockNotifications, and removing them while enumerating that dictionary would
            // throw.
            List<ICoreObject> foundObjectReferences = new List<ICoreObject>();
            foreach (ICoreObject cc in m_DataBlockNotifications.Keys)
            {
                // One notification can carry changes for many objects, so each tracked block is
                // looked up by Id. Only deletions are handled, although the subscription reports
                // every object change.
                IObjectChanges objChanges = modelChanges.GetObjectChanges(cc.Id);
                if (objChanges != null && objChanges.IsDeleted && m_DataBlockUsedInVarLineReferences.ContainsKey(cc))
                {
                    foundObjectReferences.Add(cc);
                }
            }

            foreach (var coreObject in foundObjectReferences)
            {
                SignOutEvents(coreObject);
                m_DataBlockUsedInVarLineReferences.Remove(coreObject);
                RemoveDataBlockFromLastCompareStates(coreObject);
                UpdateOnlineJobsInAttachedVarTable(coreObject);
            }
        }

        /// <summary>
        /// The compare state of the data block is changed.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="offlineOnlineCompareStateEventArgs">The data block with the compare state change and additional status details.</param>
        /// <remarks>
        /// You get the change of the compare state by calling the eventhandler in case of changing the un-/modified state but you have to ask for the details.
        /// </remarks>
        private void OfflineOnlineComparerOnCompareStateChanged(object sender, OfflineOnlineStatusEventArgs offlineOnlineCompareStateEventArgs)
        {
            // Events for blocks that are no longer referenced are ignored by the dictionary checks
            // in UpdateOnlineJobsInAttachedVarTable.
            UpdateOnlineJobsInAttachedVarTable(offlineOnlineCompareStateEventArgs.CoreObject);
        }

        /// <summary>
        /// Updates the online jobs in the attached variable table
        /// </summary>
        /// <param name="dataBlock">The data block</param>
        private void UpdateOnlineJobsInAttachedVarTable(ICoreObject dataBlock)
        {
            if (dataBlock == null)
            {
                return;
            }

            if (m_DataBlockUsedInVarLineReferences == null ||
                m_DataBlockLastOnlineCompareState == null ||
                !m_DataBlockUsedInVarLineReferences.ContainsKey(dataBlock) ||
                !m_DataBlockLastOnlineCompareState.ContainsKey(dataBlock))
            {
                return;
            }

            // Get the old known online compare state
            OnlineCompareState actOnlineCompareState = OnlineCompareState.None;
            // Captured before UpdateDataBlockLastCompareState runs, so the sync-boundary test
            // below compares against the state before the change.
            OnlineCompareState lastOnlineCompareState = m_DataBlockLastOnlineCompareState[dataBlock];

            IOfflineOnlineStatus offlineOnlineComparer = null;
            // SignInEvents adds a comparer entry, possibly null, for every block that gets a line
            // reference. A block with a reference and a last state but no comparer entry means the
            // dictionaries are out of step.
            if (!m_OfflineOnlineComparers.TryGetValue(dataBlock, out offlineOnlineComparer))
            {
                throw new InvalidOperationException();
            }

            IOfflineOnlineStatusDetails statusDetails = offlineOnlineComparer.StatusDetails;
            if (statusDetails != null)
            {
                actOnlineCompareState = statusDetails.CompareState;
            }

            // Is the status setting possible for this data block
            if (VarAddress.IsStatusPossible(offlineOnlineComparer))
            {
                // Whenever status is possible, the state counts as OnlineUnmodified whatever the
                // details report. This is broader than the snapshot rule in
                // AddDataBlockToLastCompareStates, which maps only UnmodifiedS7Optimized.
                actOnlineCompareState = OnlineCompareState.OnlineUnmodified;
            }

            // Offline/Online compare states of the data block have changed
            if (actOnlineCompareState != lastOnlineCompareState)
            {
                // Update the items last compare state
                UpdateDataBlockLastCompareState(dataBlock, actOnlineCompareState);
            }

            // Is an online session for this VarTable given
            if (m_VarTable.Device == null)
            {
                // Without a connected VatDevice the stored state is still updated, but neither the
                // lines nor the view are refreshed, and the compare-state delegate is not invoked.
                return;
            }

            VatDevice vatDevice = m_VarTable.Device as VatDevice;
            if (vatDevice == null)
            {
                return;
            }

            if (!vatDevice.IsConnected())
            {
                return;
            }

            // Compare states changed --> in Sync or Not in Sync
            if ((actOnlineCompareState == OnlineCompareState.OnlineUnmodified && lastOnlineCompareState != OnlineCompareState.OnlineUnmodified) ||
                (actOnlineCompareState != OnlineCompareState.OnlineUnmodified && lastOnlineCompareState == OnlineCompareState.OnlineUnmodified))
            {
                // Reached only when the state crosses the OnlineUnmodified boundary, in either
                // direction. A move between two other states, for example None to a modified
                // state, skips this refresh but still raises the compare-state delegate.
                if (m_VarTable.IsMonitoring || m_VarTable.MonitorCyclicIsActiv)
                {
                    // Monitoring is restarted only if it is running, but the confirm call below
                    // always runs. The line update and the view refresh happen between these two
                    // calls.
                    m_VarTable.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
                }

                m_VarTable.UpdateOnOnlineOfflineCompareStateChange(m_DataBlockUsedInVarLineReferences[dataBlock]);

                if (m_VarTable.VarTableView != null)
                {
                    // The external view is reinitialized before the visible monitor values are
                    // refreshed.
                    if (m_VarTable.VarTableView is Views.VarTableViewExternal)
                    {
                        ((Views.VarTableViewExternal)m_VarTable.VarTableView).ReInitializeVarTable();
                    }

                    m_VarTable.VarTableView.UpdateMonitorValueAllVisibleLines();
                    if (m_VarTable.VarTableView is Views.VarTableViewModifyExtension)
                    {
                        ((Views.VarTableViewModifyExtension)m_VarTable.VarTableView).UpdateModifyValuesAllVisibleLines();
                    }
                }

                m_VarTable.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
            }

            // Signal the compare state change for anything which have changed
            m_CompareStateChangedEvent.Invoke();
        }
    }

    #endregion

    #endregion
}
