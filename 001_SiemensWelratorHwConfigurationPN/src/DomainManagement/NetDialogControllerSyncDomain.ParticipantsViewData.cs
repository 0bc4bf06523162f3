/*
 * Builds and maintains the flat grid of sync-domain participants in the sync-domain dialog, and
 * handles a participant's RT class and sync role changes. The view data holds an ordered list of
 * grid items: UpdateView rebuilds all rows from it, SortGrid reorders it before rebuilding, and
 * CreateColumns defines the columns whose identifiers SortGrid and whose member names
 * ObjectAttributeFactory rely on. Each grid item writes its RT class choice back to its IO
 * connector as a frame class and adjusts its sync role. It then raises RtClassChanged and, when
 * the master may be affected, SyncMasterChanged. Items listen for sync role and PDev link changes
 * and call back into the owning view to refresh their dropdown lists or the whole grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.StringServer;
using Siemens.Automation.UI.Abstraction;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Itf;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.PNFunctions.Resources;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SafetyDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
	internal sealed partial class NetDialogControllerSyncDomain : PropertyViewControllerBase, IDisposable
    {
        #region subclasses
        internal sealed partial class SyncDomainParticipantsViewData : ViewData
        {
            #region private fields
            /// <summary>
            /// Display order of the participants; UpdateView inserts rows in this order and
            /// SortGrid replaces the list with a reordered one.
            /// </summary>
            private List<SyncDomainParticipantsGridItem> m_Items;
            /// <summary>
            /// Only written through LoadSource by the Source setter.
            /// </summary>
            private IConfigBase m_Source;
            private readonly IConfigBase m_SyncDomain;
            /// <summary>
            /// Only stored and returned here; SortGrid takes its order as a parameter and does not
            /// read or update this field.
            /// </summary>
            private ColumnSortOrder m_SortOrder;
            private NetDialogControllerSyncDomain m_NetDialogCtrlSyncDomain;
            #endregion

            #region properties
            public IList<SyncDomainParticipantsGridItem> Items
            {
                get { return m_Items; }
            }

            public IConfigBase Source
            {
                get { return m_Source; }
                set { LoadSource(value); }
            }

        	public ColumnSortOrder SortOrder
        	{
        		get { return m_SortOrder; }
				set { m_SortOrder = value; }
        	}
            #endregion

            #region ctor
            /// <summary>
            /// The grid has no hierarchy, so every participant becomes one top-level row.
            /// </summary>
            public SyncDomainParticipantsViewData (IConfigBase syncDomain, NetDialogControllerSyncDomain netDialogCtrlSyncDomain)
            {
                m_Items = new List<SyncDomainParticipantsGridItem>();
                m_SyncDomain = syncDomain;
                m_NetDialogCtrlSyncDomain = netDialogCtrlSyncDomain;
                ContainsHierarchyData = false;
            }
            #endregion

            #region methods
            #region public
            /// <summary>
            /// Rebuilds the grid from scratch: each visible item is inserted after the previously
            /// inserted row, chaining through the new row's first identifier, so rows follow
            /// m_Items order. Hidden items get no row, and their dropdown lists are not refreshed.
            /// </summary>
            public void UpdateView()
            {
                // clear old data
                DeleteRows(AreaDescription.AllRows);
                object currentRow = AreaDescription.TopRow;

                // refresh list of RtClasses
                foreach (var item in m_Items)
                {
                    if (item.Visible)
                    {
                        currentRow = InsertRow(currentRow, true, item, null).ContainedArea.RowIdentifiers[0];
                        InitializeRtClassSyncRoleLists(item);
                    }
                }
            }

            /// <summary>
            /// Refreshes only the dropdown lists of one row when the item can be located, and falls
            /// back to a full rebuild otherwise.
            /// </summary>
            public void UpdateCurrentRowView(SyncDomainParticipantsGridItem gridItem)
            {
                if (gridItem == null)
                { 
                    return; 
                }

                // The caller may hold a different instance than the one in the list, so the row is
                // matched by Name and the first item with that name wins.
                if (!m_Items.Contains(gridItem))
                {
                    gridItem = m_Items.FirstOrDefault(a => a.Name == gridItem.Name);
                }

                if(gridItem != null)
                {
                    InitializeRtClassSyncRoleLists(gridItem);
                }
                else
                {
                    // No item with that name is left in the list, so the whole grid is rebuilt.
                    UpdateView();
                }
            }

            /// <summary>
            /// Any change of visibility adds or removes a row, so a non-null item always triggers a
            /// full rebuild rather than a single-row update.
            /// </summary>
            internal void UpdateRowVisiblity(SyncDomainParticipantsGridItem gridItem)
            {
                if (gridItem == null)
                {
                    return;
                }
                UpdateView();
            }

            /// <summary>
            /// Selection sort that moves items one by one out of m_Items into a new list and then
            /// swaps the lists, so m_Items is empty between passes. An unknown column identifier
            /// returns on the first compared item, before anything is removed, so the list and the
            /// grid stay unchanged.
            /// </summary>
            public void SortGrid(Column selectedColumn, ColumnSortOrder sortOrder)
            {
                List<SyncDomainParticipantsGridItem> tempSortedItems = new List<SyncDomainParticipantsGridItem>();
                // With no sort order the items are brought back to the order defined by
                // IsBeforeInOrder. Each pass keeps the first item for which IsBeforeInOrder
                // against the current pick holds, then removes it.
                if (sortOrder == ColumnSortOrder.None)
                {
                    for (int size = m_Items.Count, i = 0; i < size; i++)
                    {
                        int indexOfUnsortedHighestInAlphabetOrder = 0;
                        foreach (var item in m_Items)
                        {
                            if (IsBeforeInOrder(item, m_Items[indexOfUnsortedHighestInAlphabetOrder]))
                            {
                                indexOfUnsortedHighestInAlphabetOrder = m_Items.IndexOf(item);
                            }
                        }
                        tempSortedItems.Add(m_Items[indexOfUnsortedHighestInAlphabetOrder]);
                        m_Items.RemoveAt(indexOfUnsortedHighestInAlphabetOrder);
                    }
                }
                else
                {
                    for (int size = m_Items.Count, j = 0; j < size; j++)
                    {
                        // The key of the first item becomes the baseline, and index 0 stays the
                        // pick until a better key is found.
                        string lowestInAlphabetOrder = string.Empty;
                        int indexOfUnsortedLowestInAlphabetOrder = 0;
                        foreach (var item in m_Items)
                        {
                            string item2;
                            // Picks the sort key from the column; the identifiers must match those
                            // passed to AddColumn in CreateColumns.
                            if (selectedColumn.Identifier == PNFunctions.Heading_Station_DeviceNames)
                            {
                                item2 = item.Name;
                            }
                            else if (selectedColumn.Identifier == PNFunctions.Heading_SyncType)
                            {
                                item2 = item.CurrentSyncType;
                            }
                            else if (selectedColumn.Identifier == PNFunctions.Heading_RtClasses)
                            {
                                item2 = item.CurrentRtClass;
                            }
                            else if (selectedColumn.Identifier == PNFunctions.Heading_RedundancyLevel)
                            {
                                item2 = item.RedundancyLevel;
                            }
                            else if (selectedColumn.Identifier == PNFunctions.Heading_DfpGroup)
                            {
                                item2 = item.DfpGroup;
                            }
                            else
                            {
                                return;
                            }
                            // Reference equality detects the first remaining item, whose key seeds
                            // the comparison while index 0 is its pick.
                            if (ReferenceEquals(item, m_Items[0]))
                            {
                                lowestInAlphabetOrder = item2;
                            }
                            else
                            {
                                switch (sortOrder)
                                {
                                    case ColumnSortOrder.Ascending:
                                        // Ordinal, strict comparison, so equal keys keep the
                                        // earlier item and ties preserve the current order. For
                                        // keys "B","A","C" the first pass seeds "B", takes "A" at
                                        // index 1 and skips "C", giving A then B then C.
                                        if (string.CompareOrdinal(lowestInAlphabetOrder, item2) > 0)
                                        {
                                            //the  device name is smaller than what we have in the LowestInAlphabet
                                            lowestInAlphabetOrder = item2;
                                            indexOfUnsortedLowestInAlphabetOrder = m_Items.IndexOf(item);
                                        }
                                        break;
                                    case ColumnSortOrder.Descending:
                                        // Same pass with the comparison reversed, so the largest
                                        // ordinal key is picked first.
                                        if (string.CompareOrdinal(lowestInAlphabetOrder, item2) < 0)
                                        {
                                            // the  item name is bigger than what we have in the LowestInAlphabet
                                            lowestInAlphabetOrder = item2;
                                            indexOfUnsortedLowestInAlphabetOrder = m_Items.IndexOf(item);
                                        }
                                        break;
                                }
                            }
                        }
                        tempSortedItems.Add(m_Items[indexOfUnsortedLowestInAlphabetOrder]);
                        m_Items.RemoveAt(indexOfUnsortedLowestInAlphabetOrder);
                    }
                }
                // Only reached after every item was moved, so the new list holds all items in
                // sorted order.
                m_Items = tempSortedItems;
                UpdateView();
            }

            /// <summary>
            /// Copies the item's supported sync roles and RT classes into the dropdown adapters,
            /// passing each dictionary value first and its key second to NamedValue. The lists must
            /// be rebuilt whenever PrepareSyncRoles or an RT class change alters what is supported.
            /// </summary>
            public void InitializeRtClassSyncRoleLists(SyncDomainParticipantsGridItem gridItem)
            {
                var namedValues = new List<NamedValue>();
                foreach (var kvp in gridItem.SupportedSyncRoles)
                {
                    namedValues.Add(new NamedValue(kvp.Value, kvp.Key));
                }
                gridItem.SyncRoleAdapter.NamedValues = namedValues;

                var namedValues1 = new List<NamedValue>();
                foreach (var kvp in gridItem.SupportedRtClasses)
                {
                    namedValues1.Add(new NamedValue(kvp.Value, kvp.Key));
                }
                gridItem.RtClassAdapter.NamedValues = namedValues1;
            }

            /// <summary>
            /// The member names "RtClass" and "SyncType" given here are the cases
            /// ObjectAttributeFactory switches on. The heading identifiers are the keys SortGrid
            /// compares against.
            /// </summary>
            public void CreateColumns()
            {
                AddColumn(PNFunctions.Heading_Station_DeviceNames, "Name", null);

                // Each table maps a displayed heading to the enum name stored for that choice.
                ItemHashtable rtClassValues = new ItemHashtable();
                rtClassValues.Add(PNFunctions.Heading_Rt, PnRtClass.RT.ToString());
                rtClassValues.Add(PNFunctions.Heading_Irt, PnRtClass.IRT.ToString());
                AddColumn(PNFunctions.Heading_RtClasses, "RtClass", rtClassValues);

                ItemHashtable syncRoleValues = new ItemHashtable();
                syncRoleValues.Add(PNFunctions.Heading_NotSynchronized, PnIrtSyncRole.NotSynchronized.ToString());
                syncRoleValues.Add(PNFunctions.Heading_SyncMaster, PnIrtSyncRole.SyncMaster.ToString());
                syncRoleValues.Add(PNFunctions.Heading_SecondarySyncMaster, PnIrtSyncRole.SecondarySyncMaster.ToString());
                syncRoleValues.Add(PNFunctions.Heading_SyncSlave, PnIrtSyncRole.SyncSlave.ToString());
                AddColumn(PNFunctions.Heading_SyncType, "SyncType", syncRoleValues);

                AddColumn(PNFunctions.Heading_RedundancyLevel, "RedundancyLevel", null);
                AddColumn(PNFunctions.Heading_DfpGroup, "DfpGroup", null);
                // Row header column filled by the RowHeaderObject appended per row in InsertRow.
                AddColumn("_rowheadercolumn_", "RowCaption", null, 1);
            }

            /// <summary>
            /// Inserts a row for a participant and appends the participant and an empty row header
            /// object to that row's cell list. A null row object inserts nothing and returns null.
            /// Any other type than SyncDomainParticipantsGridItem fails at the cast.
            /// </summary>
            public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, System.Collections.IList unaffectedColumns)
            {
                // arguments wrong
                if (newRowIdent == null)   return null;

                SyncDomainParticipantsGridItem participant = (SyncDomainParticipantsGridItem)newRowIdent;
                RowHeaderObject rowHeaderObject = new RowHeaderObject(string.Empty);

                IAreaData insertedRow = base.InsertRow(startingRowIdent, directionFlag, participant, null);
                // The base insert must run first so that RowCellAssoc already holds the cell list
                // for this participant.
                ArrayList rowCells = (ArrayList)RowCellAssoc[participant];
                rowCells.Add(participant);
                rowCells.Add(rowHeaderObject);

                return insertedRow;
            }

            /// <summary>
            /// For the RtClass and SyncType cells, binds the cell to the property adapter produced
            /// by an edit action on the participant's interface submodule under
            /// "AccessRestrictedProperties", so edits go through that action. All other members and
            /// objects use the base attribute.
            /// </summary>
            public override ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
            {
                var participant = referredObject as SyncDomainParticipantsGridItem;
                if (participant != null)
                {
                	IEditActionData editActionData;

                    switch (member)
                    {
                        case "RtClass":
                            GeneralUtilities.ExecuteEditAction(participant.InterfaceSubmodule, new[] { participant.RtClassAdapter }, out editActionData, "AccessRestrictedProperties");
                            ObjectAttribute objectAttribute1 = new ObjectAttribute(referredObject, member);
                            objectAttribute1.PropertyAdapter = editActionData.PropertyContainer[participant.RtClassAdapter.PropertyName];
                            return objectAttribute1;

                        case "SyncType":
                            GeneralUtilities.ExecuteEditAction(participant.InterfaceSubmodule, new[] { participant.SyncRoleAdapter }, out editActionData, "AccessRestrictedProperties");
                            ObjectAttribute objectAttribute2 = new ObjectAttribute(referredObject, member);
                            objectAttribute2.PropertyAdapter = editActionData.PropertyContainer[participant.SyncRoleAdapter.PropertyName];
                            return objectAttribute2;
                    }
                }
                return base.ObjectAttributeFactory(referredObject, member);
            }
            #endregion

            #endregion
        }

        internal partial class SyncDomainParticipantsGridItem
        {
            /// <summary>
            /// Handles a new RT class value. It parses the value case-insensitively and writes a
            /// matching frame class to the IO connector. It then forces a sync role consistent with
            /// the class and refreshes dependent data, then raises the change events.
            /// </summary>
            private void SetHandlerRtClass(PropertyAdapterBase adapter, object value)
            {
                m_RtClass = (PnRtClass)Enum.Parse(typeof(PnRtClass), value.ToString(), true);
                // Default frame class, kept when there is no IO connector or when no case below
                // picks another.
                PnIoFrameClass rtACSendClockFactorClass = PnIoFrameClass._32;
                IAcfSyncDomain syncDomainNet = m_SyncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                IConfigBase IOController = null;

                if (m_IoConnector != null)
                {
                    PnIoFrameClass supportedFrameClasses = PnIoFrameClass._None;
                    IConfigBase IODevice = m_IoConnector.GetIOControllerFromIODevice();
                    if (IODevice != null)
                    {
                        IOController = IODevice.GetParent();
                    }
                    // The controller's supported classes are only read with IRTflex enabled;
                    // otherwise they stay _None, so the both-supported case below resolves to _16.
                    if (syncDomainNet != null && syncDomainNet.IsIRTflexEnabled)
                    {
                        AttributeAccessCode supportedFrameClassesCode = new AttributeAccessCode();
                        if (IOController != null)
                        {
                            supportedFrameClasses = (PnIoFrameClass)IOController.AttributeAccess.GetAnyAttribute<uint>("PnIoSuppCommClasses", supportedFrameClassesCode, 0);
                        }
                    }
                    var ioFrameClasses = GetCommonFrameClasses();

                    switch (m_RtClass)
                    {
                        case PnRtClass.RT:
                            // RT uses _8 when the common frame classes include it, else _32.
                            if (ioFrameClasses.Contains(PnIoFrameClass._8))
                            {
                                rtACSendClockFactorClass = PnIoFrameClass._8;
                            }
                            else
                            {
                                rtACSendClockFactorClass = PnIoFrameClass._32;
                            }
                            break;

                        case PnRtClass.IRT:
                        case PnRtClass.Isochron:
                        case PnRtClass.PnsIsochron:
                            // For IRT-type classes: only _16 common gives _16, only _8 common
                            // gives _8, and when neither is common the default _32 stays.
                            if (ioFrameClasses.Contains(PnIoFrameClass._16) && !ioFrameClasses.Contains(PnIoFrameClass._8))
                            {
                                rtACSendClockFactorClass = PnIoFrameClass._16;
                            }
                            else if (!ioFrameClasses.Contains(PnIoFrameClass._16) && ioFrameClasses.Contains(PnIoFrameClass._8))
                            {
                                rtACSendClockFactorClass = PnIoFrameClass._8;
                            }
                            else if (ioFrameClasses.Contains(PnIoFrameClass._16) && ioFrameClasses.Contains(PnIoFrameClass._8))
                            {
                                // Both are common: _8 is chosen only if the controller's value
                                // equals exactly _8. A value combining _8 and _16 flags is not
                                // equal and yields _16.
                                if (supportedFrameClasses.Equals(PnIoFrameClass._8))
                                {
                                    rtACSendClockFactorClass = PnIoFrameClass._8;
                                }
                                else
                                {
                                    rtACSendClockFactorClass = PnIoFrameClass._16;
                                }
                            }
                            break;
                    }
                }

                if (m_IoConnector != null)
                {
                    m_IoConnector.AttributeAccess.SetAnyAttribute("PnIoFrameClass", Convert.ToInt64(rtACSendClockFactorClass));
                }

                // RT cannot stay synchronized, so any other role is reset to NotSynchronized.
                // IRT-type classes require synchronization, so NotSynchronized becomes SyncSlave.
                // In both cases the role lists are rebuilt first so the new role is a valid
                // choice.
                switch (m_RtClass)
                {
                    case PnRtClass.RT:
                        if (m_SyncRole != PnIrtSyncRole.NotSynchronized)
                        {
                            PrepareSyncRoles();
                            m_OwnerView.InitializeRtClassSyncRoleLists(this);

                            CurrentSyncType = PnIrtSyncRole.NotSynchronized.ToString();
                        }
                        break;
                    case PnRtClass.IRT:
                    case PnRtClass.Isochron:
                    case PnRtClass.PnsIsochron:
                        if (m_SyncRole == PnIrtSyncRole.NotSynchronized)
                        {
                            PrepareSyncRoles();
                            m_OwnerView.InitializeRtClassSyncRoleLists(this);

                            CurrentSyncType = PnIrtSyncRole.SyncSlave.ToString();
                            if (syncDomainNet != null)
                            {
                                // A new sync slave needs a master, and the current send clock
                                // factor is applied again so the domain recomputes with the
                                // changed participant.
                                SetIrtSyncMaster(syncDomainNet, IOController);
                                syncDomainNet.ChangeSendClockFactor(syncDomainNet.SendClockFactor);
                            }
                        }
                        break;
                }

                UpdateDeviceSpecificVariables();
                IncreaseSlcCounters();

                syncDomainNet?.ExecuteCytatoAndSlcSequence("", 31);

                if (syncDomainNet?.SyncMaster != null)
                {
                    m_OwnerView.RefreshBandwidthInformations();
                }

                // Read after the role reset above, so a participant just switched to SyncSlave in
                // a domain without a master counts as becoming a slave.
                bool becomingSyncSlave = (m_SyncRole == PnIrtSyncRole.SyncSlave) && (syncDomainNet?.SyncMaster == null);

                // Listeners are told about a possible master change when the previous role was a
                // master or redundant master, or when a slave now has no master.
                if ((GetPreviousSyncRole() == PnIrtSyncRole.SyncMaster 
					|| GetPreviousSyncRole() == PnIrtSyncRole.RedundantSyncMaster)
                    || becomingSyncSlave)
                {
                    SyncMasterChanged?.Invoke(this, null);
                }

                RtClassChanged.Invoke(this, null);
            }

            /// <summary>
            /// Must be paired with UnregisterEvents. The PDev link handlers are only attached when
            /// CanInterfaceSubmodulePDevAssignmentChange holds, and that property is evaluated
            /// again when unregistering.
            /// </summary>
            public void RegisterEvents()
            {
                if (m_IoConnector != null)
                {
                    var syncRoleChangedHandler = new ConfigObjectEventHandler(OnSyncRoleChanged);
                    m_IoConnector.Events.RegisterAttributeChanged("PnIrtSyncRole", syncRoleChangedHandler);
                    if (CanInterfaceSubmodulePDevAssignmentChange)
                    {
                        m_InterfaceSubmodule.Events.LinkCreated += OnInterfaceSubmodulePDevAssignmentChanged;
                        m_InterfaceSubmodule.Events.LinkDeleted += OnInterfaceSubmodulePDevAssignmentChanged;
                    }
                }
            }

            public void UnregisterEvents()
            {
                if (m_IoConnector != null)
                {
                    var syncRoleChangedHandler = new ConfigObjectEventHandler(OnSyncRoleChanged);
                    m_IoConnector.Events.UnregisterAttributeChanged("PnIrtSyncRole", syncRoleChangedHandler);
                    if (CanInterfaceSubmodulePDevAssignmentChange)
                    {
                        m_InterfaceSubmodule.Events.LinkCreated -= OnInterfaceSubmodulePDevAssignmentChanged;
                        m_InterfaceSubmodule.Events.LinkDeleted -= OnInterfaceSubmodulePDevAssignmentChanged;
                    }
                }
            }

            /// <summary>
            /// Reacts to sync role attribute changes only during undo or while module PDev links
            /// are being updated; other changes are ignored here.
            /// </summary>
            private void OnSyncRoleChanged(object sender, ConfigObjectEventArgs args)
            {
                if (m_SyncDomain == null)
                    return;

                IHwcnBasicsFacade hwcnBasicsFacade = m_SyncDomain.HwcnBasicsFacade;

                if (hwcnBasicsFacade == null)
                    return;

                if (args.CreatedDuringUndo || hwcnBasicsFacade.EngineeringSystemState.Is(EngineeringSystemStates.UpdatingModulePDevLink))
                {
                    PnIrtSyncRole previousSyncRole = m_SyncRole;

                    m_SyncRole = m_IoConnector.GetAdjustedSyncRole();

                    // Fires when the participant leaves or enters a master or redundant master
                    // role, since either can change the domain's master.
                    if (previousSyncRole == PnIrtSyncRole.SyncMaster || previousSyncRole == PnIrtSyncRole.RedundantSyncMaster ||
                        m_SyncRole == PnIrtSyncRole.SyncMaster || m_SyncRole == PnIrtSyncRole.RedundantSyncMaster)
                    {
                        SyncMasterChanged?.Invoke(this, null);
                    }

                    if (m_ItemType == PnInterfaceType.IODevice)
                    {
                        UpdateDeviceSpecificVariables();
                    }

                    PrepareSyncRoles();
                    m_OwnerView.InitializeRtClassSyncRoleLists(this);
                }
            }

            /// <summary>
            /// True only for IO device items that have both an IO connector and an interface
            /// submodule, and whose submodule's core object is an integrated shareable device.
            /// </summary>
            private bool CanInterfaceSubmodulePDevAssignmentChange
            {
                get
                {
                    if (m_IoConnector == null || m_InterfaceSubmodule == null)
                    {
                        return false;
                    }
                    if (m_ItemType != PnInterfaceType.IODevice)
                    {
                        return false;
                    }
                    return m_InterfaceSubmodule.CoreObject.IsIntegratedShareableDevice();
                }
            }

            /// <summary>
            /// Link events of other argument types keep InvalidId and are ignored; only the
            /// DeviceItemToAssignedArTwo relation changes row visibility.
            /// </summary>
            private void OnInterfaceSubmodulePDevAssignmentChanged(object sender, ConfigObjectEventArgs e)
            {
                RelationId id = RelationId.InvalidId;
                var eventForCreation = e as LinkCreatedEventArgs;
                if (eventForCreation != null)
                {
                    id = eventForCreation.Relation.Id;
                }
                else
                {
                    var eventForRelationDeleted = e as LinkDeletedEventArgs;
                    if (eventForRelationDeleted != null)
                    {
                        id = eventForRelationDeleted.Relation.Id;
                    }
                }

                if (id == DeviceItemBaseData.DeviceItemToAssignedArTwo)
                {
                    m_OwnerView.UpdateRowVisiblity(this);
                }
            }

            /// <summary>
            /// Skipped when the item has no sync domain.
            /// </summary>
            private void IncreaseSlcCounters()
            {
                if (m_SyncDomain != null)
                {
                    m_SyncDomain.IncreaseSLCCountersOfAddressContainersInSyncDomain();
                }
            }

            /// <summary>
            /// Supplies the undo text for RT class and sync role edits. A null command or any other
            /// property name yields "default" for all three texts.
            /// </summary>
            private void ParticipantsGridDescriptionProvider (IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
            {
                if (command == null)
                {
                    simpleDescription = "default";
                    detailedDescription = "default";
                    tooltipText = "default";
                    return;
                }
                // Slot 0 receives the column heading, slot 1 the participant label and slot 2 the
                // participant's name for the "Undo_Modify" text.
                object[] substitutions = new object[3];
                substitutions[1] = new MultiLanguageString("Undo_SyncDomainParticipant", typeof(PNFunctions));
                substitutions[2] = Name;
                switch (propertyAdapter.PropertyName)
                {
                    // Case labels require m_RtClassChangedCommand and m_SyncRoleChangedCommand to
                    // be constants equal to the adapters' property names.
                    case m_RtClassChangedCommand:
                        substitutions[0] = Utility.GetResourceString("Heading_RtClasses");
                        simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), substitutions);
                        detailedDescription = "ReturnDetailedDescription";
                        tooltipText = "ReturnTooltipText";
                        break;
                    case m_SyncRoleChangedCommand:
                        substitutions[0] = Utility.GetResourceString("Heading_SyncRole");
                        simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), substitutions);
                        detailedDescription = "ReturnDetailedDescription";
                        tooltipText = "ReturnTooltipText";
                        break;
                    default:
                        simpleDescription = "default";
                        detailedDescription = "default";
                        tooltipText = "default";
                        break;
                }
            }
        }
        #endregion
    }
}
