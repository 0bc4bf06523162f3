using System;
using System.Linq;
using System.Collections.Generic;

// ObjectFrame includes
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Controller
{
    internal class UdtTagController : IoTagControllerBase
    {
        private bool disposedValue;
        private IDictionary<string, IErrorInfo> m_UdtErrorInfos = new Dictionary<string, IErrorInfo>();

        #region Constructor
        public UdtTagController(IIoTagView view, IWorkingContext workingContext, ICoreObject coreObject) : base (view, workingContext, coreObject)
        {
            this.disposedValue = false;
        }

        #endregion

        /// <summary>
        /// This function provides access to the addressing controller
        /// </summary>
        private IAddressServiceProvider AddressService
        {
            get
            {
                // With no selected module there is no address service, and the ChannelHelper calls
                // receive null.
                if (null != m_SelectedModuleCoreObject)
                {
                    return Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses.AddressServiceUtility.GetAddressServiceProvider(m_SelectedModuleCoreObject);
                }

                return null;
            }
        }

        internal IList<IBLTag> GetUdtTags(string tagName = "")
        {
            var bLTagService = UserTagHelper.GetTagService(WorkingContext);
            IList<IBLTag> udtTagList = new List<IBLTag>();

            if (null == bLTagService)
            {
                return udtTagList;
            }

            // When no tag service exists, or it returns no tags, the result is an empty list
            // rather than null.
            var allTags = bLTagService.FindControllerTargetTags(ControllerTarget);
            if (allTags == null)
            {
                return udtTagList;
            }

            if (string.IsNullOrEmpty(tagName))
            {
                var udtTags = allTags.Cast<IBLTag>().Where(UserTagHelper.IsStruct);

                foreach (var iBLTag in udtTags)
                {
                    // Add only valid (struct) user defined tag
                    udtTagList.Add(iBLTag);
                }
            }
            else
            {
                // Only the first struct tag with a matching name is returned.
                var tags = allTags.Cast<IBLTag>().Where(tag => UserTagHelper.IsStruct(tag) && tag.Name == tagName);
                foreach (var iBLTag in tags)
                {
                    udtTagList.Add(iBLTag);
                    break;
                }
            }

            return udtTagList;
        }

        /// <summary>
        /// This function adds udt tag columns dynamically on to the controller grid body
        /// </summary>
        /// <param name="udtTagsList">Udt tags list</param>
        internal void AddUdtTagColumns(IList<IBLTag> udtTagsList)
        {
            var moduleGroups = GetAllValidRowsOfSelectedModule(m_ViewData.GetAllGridRows());
            // Errors are rebuilt on every call. A call for a single tag, such as one from
            // OnVisibilityChangedEvent, therefore leaves only that tag's error.
            m_UdtErrorInfos.Clear();

            foreach (var blTag in udtTagsList)
            {
                IDictionary<StructureItemWrapper, int> dynamicColums = new Dictionary<StructureItemWrapper, int>();

                var tagWrapper = new StructureItemWrapper(((IBusinessLogicObject)blTag).CoreObject);
                GetSubTags(tagWrapper, dynamicColums, 0);

                // Tags with no entries or 512 or more are skipped. GetSubTags stops adding once a
                // tree passes 512 entries, so any cut-off tree always lands here and a partial
                // tree is never drawn.
                if (dynamicColums.Count == 0 || dynamicColums.Count >= 512)
                {
                    continue;
                }

                if (false == IsUdtAddressesInModuleAddressRange(dynamicColums, moduleGroups))
                {
                    continue;
                }

                // The column group identifier is the tag name plus "Group", for example
                // "MotorGroup". OnVisibilityChangedEvent recovers the tag name by cutting at
                // "Group", so both places must use the same suffix.
                string dynamicColumnName = string.Format("{0}Group", blTag.Name);
                // This text names the level-0 column, for example "Motor (MotorType)". Deeper
                // levels are named "Udt" + group + level, for example "UdtMotorGroup2".
                var columnDisplayName = string.Format("{0} ({1})", blTag.Name, blTag.DataTypeName);

                // The display name goes into the dynamicColumnName parameter and the group
                // identifier into groupName. This order decides which text becomes the level-0
                // column.
                FillDynamicColumns(columnDisplayName, dynamicColumnName, dynamicColums, moduleGroups);

                //And update UDT datatype error at grid column header level
                var dataTypeError = UserTagHelper.GetDataTypeErrorInfo(blTag);
                // An error is recorded only when the level-0 column was actually created, because
                // the header is found by that display name.
                if (dataTypeError != null && dataTypeError.ErrorState == ErrorState.ERROR &&
                    -1 != ((IGridElementAccess)m_Grid.Body).Columns.IndexOf(columnDisplayName))
                {
                    var error = new RolloutInfo() {ErrorState = dataTypeError.ErrorState, ErrorDescription = dataTypeError.ErrorDescription};
                    m_UdtErrorInfos.Add(columnDisplayName, error);
                }
            }

            // The data source is assigned only when it changed, and the grid is always rebuilt.
            // Rebuild runs before the header errors are shown so that new columns exist when
            // ShowUdtErrorInfos looks for them.
            if (m_Grid.Body.GridData != m_ViewData)
            {
                m_Grid.Body.GridData = m_ViewData;
            }

            m_Grid.Body.Rebuild();

            ShowUdtErrorInfos(m_UdtErrorInfos, m_Grid);
        }

        /// <summary>
        /// This function returns all the valid rows of the selected module into list and cluster by there parent rows
        /// </summary>
        /// <param name="allRows">All rows</param>
        /// <returns>All valid rows on by selected module into list and cluster by there parent rows</returns>
        private static IList<IList<ITagRowItem>> GetAllValidRowsOfSelectedModule(object[] allRows)
        {
            // Empty rows separate modules, and the number of empty rows seen so far is the group
            // key. For rows A, B, empty, C the groups are {0: [A, B], 1: [C]}.
            int emptyRowCount = 0;
            IDictionary<int, IList<ITagRowItem>> moduleGroups =
                new Dictionary<int, IList<ITagRowItem>>();

            for (int i = 0; i < allRows.Length; i++)
            {
                var row = allRows[i];
                // Consecutive empty rows only raise the key and create no group.
                if (row is EmptyRow)
                {
                    emptyRowCount++;
                    continue;
                }

                var gridRow = row as ITagRowItem;
                if (gridRow == null)
                {
                    continue;
                }

                IList<ITagRowItem> tempGrouprows;
                // A group is created only together with its first row, so every returned group has
                // at least one row. Callers can read moduleGroup[0] safely.
                if (!moduleGroups.ContainsKey(emptyRowCount))
                {
                    tempGrouprows =
                        new List<ITagRowItem>
                            {
                                gridRow
                            };
                    moduleGroups.Add(emptyRowCount, tempGrouprows);
                }
                else if (moduleGroups.TryGetValue(emptyRowCount, out tempGrouprows))
                {
                    tempGrouprows.Add(gridRow);
                }
            }

            return moduleGroups.Select(rowGroup => rowGroup.Value).ToList();
        }

        /// <summary>
        /// This function get the all sub tags for the selected udt tag and arrange in dictionary
        /// </summary>
        /// <param name="rootTag">Selected udt tag</param>
        /// <param name="allSubTagsCollection">All sub tags</param>
        /// <param name="depth">Udt tag hierarchical level</param>
        private void GetSubTags(StructureItemWrapper rootTag, IDictionary<StructureItemWrapper, int> allSubTagsCollection, int depth)
        {
            if (null != rootTag)
            {
                // Only the root can already be present here, because children are added directly
                // below without this check.
                if (false == allSubTagsCollection.ContainsKey(rootTag))
                {
                    allSubTagsCollection.Add(rootTag, depth);
                }

                var childeItems = rootTag.Children;

                foreach (var child in childeItems)
                {
                    // The limit is checked before each add, so the count can pass 512 by one
                    // branch before the loop stops. AddUdtTagColumns then rejects the whole tree.
                    if (allSubTagsCollection.Count > 512)
                    {
                        break;
                    }

                    // Each child is recorded one level below its parent and then walked
                    // depth-first. Its own children therefore follow it directly in insertion
                    // order, which FillDynamicColumns relies on.
                    allSubTagsCollection.Add(child, depth + 1);

                    GetSubTags(child, allSubTagsCollection, depth + 1);
                }
            }
        }

        /// <summary>
        /// This function check whether tag addresses overlaps with any module addresses
        /// </summary>
        /// <param name="udtTag">Tags</param>
        /// <param name="moduleGroups">Module groups</param>
        /// <returns>True if the udt address range overlaps with any module address range, else otherwise</returns>
        private bool IsUdtAddressesInModuleAddressRange(IDictionary<StructureItemWrapper, int> udtTag, IList<IList<ITagRowItem>> moduleGroups)
        {
            if (udtTag.Count == 0)
            {
                return false;
            }

            // The root tag is the first entry, because GetSubTags adds the root before any child.
            var rootTag = IoChannelUtility.GetIBLTagInterface(udtTag.ElementAt(0).Key.Browsable);

            var udtIoType = ChannelHelper.GetOperatingTagRange(rootTag.LogicalAddressDescriptor);
            var tagAddressDetails = ChannelHelper.GetTagAddressDetails(rootTag);
            if (null == tagAddressDetails)
            {
                return false;
            }

            foreach (var moduleGroup in moduleGroups)
            {
                var firstRow = moduleGroup[0];

                // Check if module is digital input/output or merker
                if (firstRow.Address.Contains("%M") || firstRow.IoType != udtIoType)
                {
                    continue;
                }

                var ioChannel = firstRow.IoChannel;
                var moduleFirstAddress = ChannelHelper.GetAddress(ChannelHelper.ByteAddress(ioChannel, AddressService), ChannelHelper.BitAddress(ioChannel, AddressService));
                var moduleLastAddress = ChannelHelper.GetChannelEndAddress(moduleGroup[moduleGroup.Count - 1].IoChannel, AddressService);

                var tagEndAddress = tagAddressDetails.Value.EndAddress;
                var tagStartAddress = tagAddressDetails.Value.StartAddress;

                // This is the usual interval overlap test: the ranges are disjoint only when the
                // tag ends before the module starts or starts after it ends. For example, a tag
                // 2.0 to 3.7 overlaps a module 0.0 to 2.7.
                if (tagEndAddress < moduleFirstAddress || tagStartAddress > moduleLastAddress)
                {
                    continue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// This function adds and the fills the udt tags within module range and returns dynamic column names so that it can be removed later if any error occurs while adding other udt tags
        /// </summary>
        /// <param name="dynamicColumnName">Dynamic column name</param>
        /// <param name="groupName">Group name for Udt tag</param>
        /// <param name="tagsCollection">All sub tags collection</param>
        /// <param name="moduleGroups">Module groups</param>
        private void FillDynamicColumns(string dynamicColumnName, string groupName, IDictionary<StructureItemWrapper, int> tagsCollection, IList<IList<ITagRowItem>> moduleGroups)
        {
            // OrderBy is a stable sort, so entries on the same level keep the depth-first order
            // they were added in. GetNextTag relies on that order to find a sibling.
            var sortedDict = tagsCollection.OrderBy(entry => entry.Value);
            // This is one more than the deepest level. For a root with children and grandchildren
            // the levels are 0, 1 and 2, so maxChildLevel is 3.
            var maxChildLevel = tagsCollection.Max(v => v.Value) + 1;

            for (int counter = 0; counter < sortedDict.Count(); counter++)
            {
                var currentElement = sortedDict.ElementAt(counter);

                var currentTag = currentElement.Key;
                var tag = IoChannelUtility.GetIBLTagInterface(currentTag.Browsable);

                var tagAddressDetails = ChannelHelper.GetTagAddressDetails(tag);

                if (null == tagAddressDetails)
                {
                    continue;
                }

                KeyValuePair<StructureItemWrapper, int> nextElement;

                var nextTag = GetNextTag(counter, sortedDict, out nextElement);

                var tagStartAddress = tagAddressDetails.Value.StartAddress;
                var tagEndAddress = tagAddressDetails.Value.EndAddress;
                var tagIoType = ChannelHelper.GetOperatingTagRange(tag.LogicalAddressDescriptor);

                foreach (var moduleGroup in moduleGroups)
                {
                    bool isTagBeginsInModuleRange;
                    bool isAnalogModuleGroup;
                    bool isArrayAssignedToAnalogModule;

                    var firstRow = moduleGroup[0];

                    if (false == CheckPreConditionForUDTCreation(firstRow, tagIoType, moduleGroup, tagStartAddress,
                        tagEndAddress, currentTag, out isTagBeginsInModuleRange, out isAnalogModuleGroup, out isArrayAssignedToAnalogModule))
                    {
                        continue;
                    }

                    // '0' is default - so we´ll start with it. Default could also be seen as bottom...
                    for (int childLevel = 0; childLevel < maxChildLevel; childLevel++)
                    {
                        // Only the pass whose level equals the entry's own depth does any work.
                        // Each entry is filled once per module group, in its level's column.
                        if (currentElement.Value == childLevel)
                        {
                            if (false == FillUdtTags(dynamicColumnName, groupName, isAnalogModuleGroup, nextTag, nextElement, childLevel,
                                tagAddressDetails, moduleGroup, isArrayAssignedToAnalogModule, currentTag, isTagBeginsInModuleRange))
                            {
                                // A false result stops filling the whole tag, not just this entry.
                                // Columns already added for earlier entries remain.
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function returns next tag and the respective child level to it
        /// </summary>
        /// <param name="index">Current tag index</param>
        /// <param name="sortedDict">The whole list of tags sorted by the non zero-based child depth level</param>
        /// <param name="nextElement">The identified next element</param>
        /// <returns>Next tag object</returns>
        private static StructureItemWrapper GetNextTag(int index, IOrderedEnumerable<KeyValuePair<StructureItemWrapper, int>> sortedDict, out KeyValuePair<StructureItemWrapper, int> nextElement)
        {
            StructureItemWrapper nextTag = null;
            // At the last entry the result is a null tag and a default pair with level 0.
            nextElement = new KeyValuePair<StructureItemWrapper, int>();

            if (index < (sortedDict.Count() - 1))
            {
                nextElement = sortedDict.ElementAt(index + 1);
                nextTag = nextElement.Key;
            }

            return nextTag;
        }

        /// <summary>
        /// This function to check preconditions for UDT creation
        /// </summary>
        /// <param name="firstRow">First row of the value list</param>
        /// <param name="tagIoType">UDT Io type</param>
        /// <param name="moduleGroup">Module group</param>
        /// <param name="tagStartAddress">Tag start address</param>
        /// <param name="tagEndAddress">Tag end address</param>
        /// <param name="currentTag">Current tag</param>
        /// <param name="isTagBeginsInModuleRange">is tag begins with in range</param>
        /// <param name="isAnalogModuleGroup">is analog module group</param>
        /// <param name="isArrayAssignedToAnalogModule">is array assigned to analog module</param>
        /// <returns>Returns true if it passes pre-condition else returns false</returns>
        private bool CheckPreConditionForUDTCreation(ITagRowItem firstRow, IoType tagIoType,
                IList<ITagRowItem> moduleGroup, float tagStartAddress, float tagEndAddress, StructureItemWrapper currentTag,
                out bool isTagBeginsInModuleRange, out bool isAnalogModuleGroup, out bool isArrayAssignedToAnalogModule)
        {
            isTagBeginsInModuleRange = false;
            isAnalogModuleGroup = false;
            isArrayAssignedToAnalogModule = false;

            // This uses the same exclusion as IsUdtAddressesInModuleAddressRange. Memory rows and
            // rows of another I/O type never take UDT columns.
            if (firstRow.IoType != tagIoType || firstRow.Address.Contains("%M"))
            {
                return false;
            }

            var ioChannel = firstRow.IoChannel;
            var moduleFirstAddress = ChannelHelper.GetAddress(ChannelHelper.ByteAddress(ioChannel, AddressService), ChannelHelper.BitAddress(ioChannel, AddressService));
            var moduleLastAddress = ChannelHelper.GetChannelEndAddress(moduleGroup[moduleGroup.Count - 1].IoChannel, AddressService);

            isTagBeginsInModuleRange = IsTagBeginsInModuleRange(tagStartAddress, moduleFirstAddress, moduleLastAddress);

            if (false == IsModuleHasUdt(isTagBeginsInModuleRange, tagStartAddress, moduleFirstAddress, tagEndAddress, moduleLastAddress))
            {
                return false;
            }

            // The module is treated as analog or digital according to its first row only.
            isAnalogModuleGroup = firstRow.SignalType == SignalType.Analog;
            // Only array members in analog modules go to AddUdtArrayIcons. Structs and scalars use
            // the adapter path.
            isArrayAssignedToAnalogModule = isAnalogModuleGroup && currentTag.StructureItem.DataType != null && currentTag.IsArray;
            return true;
        }

        /// <summary>
        /// This function adds and fill the udt tags within module address range
        /// </summary>
        /// <param name="dynamicColumnName">Dynamic column name</param>
        /// <param name="groupName">Module group name</param>
        /// <param name="isAnalogModuleGroup">Is analog module group</param>
        /// <param name="nextTag">Udt next sub tag</param>
        /// <param name="nextElement">Udt next element</param>
        /// <param name="level">UDT tag hierarchical level</param>
        /// <param name="tagAddressDetails">Udt tag address details</param>
        /// <param name="moduleGroup">Module group</param>
        /// <param name="isArrayAssignedToAnalogModule">Is Array Assigned To Analog module</param>
        /// <param name="currentTag">current tag</param>
        /// <param name="isTagBeginsInModuleRange">is tag begins with in module range</param>
        /// <returns>true if everything goes fine else false</returns>
        private bool FillUdtTags(string dynamicColumnName, string groupName, bool isAnalogModuleGroup, StructureItemWrapper nextTag, KeyValuePair<StructureItemWrapper, int> nextElement, int level, AddressDetails? tagAddressDetails, IList<ITagRowItem> moduleGroup, bool isArrayAssignedToAnalogModule, StructureItemWrapper currentTag, bool isTagBeginsInModuleRange)
        {
            //Check if next element of the current tag is not udt, is analog module and has other tags(normal/udt) apart from udt tag in module address range
            // then skip the current udt tags containers
            if (isAnalogModuleGroup && nextTag != null && nextElement.Value == level)
            {
                if (IsModuleHasOveralappingTags(tagAddressDetails, moduleGroup, nextTag))
                {
                    return false;
                }
            }

            string subColumnName;
            if (level == 0)
            {
                subColumnName = dynamicColumnName;
            }
            else
            {
                // A level-0 entry uses the display-name column. Each deeper level shares one
                // column per tag, for example "UdtMotorGroup1".
                subColumnName = string.Format("Udt{0}{1}", groupName, level);
            }

            // The column is always added, even when it is hidden. Only the filling below is
            // skipped for hidden columns, so showing the column again can fill it.
            AddDynamicUdtColumn(subColumnName, groupName);

            // Hidden columns are tracked per selected module, keyed by the module object's string
            // form.
            if (Hiddencolumns.ContainsKey(m_SelectedModuleCoreObject.ToString()))
            {
                if (!Hiddencolumns[m_SelectedModuleCoreObject.ToString()].Contains(subColumnName))
                {
                    FillUdtTagsInModuleGroup(isArrayAssignedToAnalogModule, currentTag, tagAddressDetails, subColumnName,
                        moduleGroup, isTagBeginsInModuleRange);
                }
            }
            else
            {
                FillUdtTagsInModuleGroup(isArrayAssignedToAnalogModule, currentTag, tagAddressDetails, subColumnName,
                    moduleGroup, isTagBeginsInModuleRange);
            }

            return true;
        }

        /// <summary>
        /// This function adds dynamic column for udt tag
        /// </summary>
        /// <param name="dynamicColumnName">Udt dynamic column name</param>
        /// <param name="groupName">Group name for the udt tags</param>
        private void AddDynamicUdtColumn(string dynamicColumnName, string groupName)
        {
            // The column is added at most once, so the visibility handler is also subscribed only
            // once per column. UnregisterVisibilityChnagedEvents removes it from all grouped
            // columns.
            if (-1 == ((IGridElementAccess)m_Grid.Body).Columns.IndexOf(dynamicColumnName))
            {
                m_ViewData.AddColumn(dynamicColumnName, dynamicColumnName, null, 0);
                m_Grid.AddColumn(dynamicColumnName, null);
                var column = ((IGridElementAccess)m_Grid.Body).Columns[dynamicColumnName];
                column.Painter = new StringCellPainter();
                column.Editor = new StringCellEditor();
                column.ReadOnly = true;
                column.Width = 90;
                ((IGridElementAccess)m_Grid.Body).Columns[dynamicColumnName].ColumnGroupIdentifier = groupName;
                ((IGridElementAccess)m_Grid.Body).Columns[dynamicColumnName].VisibilityChangedEvent += OnVisibilityChangedEvent;

            }
        }

        /// <summary>
        /// <param name="sender">The event sender</param>
        /// <param name="columnVisibilityChangedEventArgs">The event arguments</param>
        /// </summary>
        private void OnVisibilityChangedEvent(object sender, ColumnVisibilityChangedEventArgs columnVisibilityChangedEventArgs)
        {
            // If the event was triggered by hiding/showing the column header menu entry,
            // all visible udt columns will be updated.
            var columnSender = (Column)sender;
            // Only showing a UDT column triggers a refill. Hiding it, or any change to a column
            // with no group, is ignored.
            if (columnVisibilityChangedEventArgs.Visibility && !IsStandardTagColumn(columnSender))
            {
                if (Hiddencolumns != null && Hiddencolumns.ContainsKey(m_SelectedModuleCoreObject.ToString()))
                {
                    // The column is removed from the hidden list first, so FillUdtTags fills it
                    // during the rebuild below.
                    if (Hiddencolumns[m_SelectedModuleCoreObject.ToString()].Contains(columnSender.Identifier))
                    {
                        Hiddencolumns[m_SelectedModuleCoreObject.ToString()].Remove(columnSender.Identifier.ToString());
                    }
                }

                IList<IBLTag> udtTagsList = new List<IBLTag>();
                // The tag name is the text before the last "Group" in the group identifier. For
                // "MotorGroup" this is "Motor".
                string udtTagName = columnSender.ColumnGroupIdentifier.Substring(0,
                    columnSender.ColumnGroupIdentifier.LastIndexOf("Group", StringComparison.Ordinal));

                //If user is changing column visibility instead of value change, then we have to expand dynamic columns from here to avoid racing condition for not yet managed collection
                udtTagsList = GetUdtTags(udtTagName);
                AddUdtTagColumns(udtTagsList);
            }
        }

        private bool IsStandardTagColumn(Column columnSender)
        {
            // Columns without a group identifier are standard columns. Every UDT column gets one
            // in AddDynamicUdtColumn.
            return string.IsNullOrEmpty(columnSender.ColumnGroupIdentifier);
        }

        /// <summary>
        /// This function checks wether the module formed any udt tags
        /// </summary>
        /// <param name="isTagBeginsInModuleRange">If the udt tag starts in modules range or not</param>
        /// <param name="tagStartAddress">Udt tab start address</param>
        /// <param name="moduleFirstAddress">Module first address</param>
        /// <param name="tagEndAddress">Udt tag end address</param>
        /// <param name="moduleLastAddress">Module last address</param>
        /// <returns>If any udt tag created True, else false</returns>
        private bool IsModuleHasUdt(bool isTagBeginsInModuleRange, float tagStartAddress, float moduleFirstAddress, float tagEndAddress, float moduleLastAddress)
        {
            // A tag counts when it starts inside the module, or starts before it and ends inside
            // or beyond it. For example, a module 4.0 to 5.7 takes a tag 3.0 to 4.7 but not a tag
            // 6.0 to 7.7.
            return isTagBeginsInModuleRange || IsTagOverlapsModuleRange(tagStartAddress, moduleFirstAddress, tagEndAddress, moduleLastAddress);
        }

        /// <summary>
        /// This function adds udt tags and update its changes on to udt dynamic columns created warped inside
        /// respective module value list
        /// </summary>
        /// <param name="isArrayAssignedToAnalogModule">Is current udt tag is array and assigned to module</param>
        /// <param name="currentTag">Current udt tag</param>
        /// <param name="tagAddressDetails">Address details of udt tag</param>
        /// <param name="subColumnName">sub column Name of current udt tag</param>
        /// <param name="moduleGroup">Module group or Grouped udt tags</param>
        /// <param name="isTagBeginsInModuleRange">is udt tag begins with in module range</param>
        private void FillUdtTagsInModuleGroup(bool isArrayAssignedToAnalogModule, StructureItemWrapper currentTag, AddressDetails? tagAddressDetails, string subColumnName, IList<ITagRowItem> moduleGroup, bool isTagBeginsInModuleRange)
        {
            if (isArrayAssignedToAnalogModule)
            {
                AddUdtArrayIcons(currentTag, tagAddressDetails, subColumnName, moduleGroup, isTagBeginsInModuleRange);
                return;
            }

            if (isTagBeginsInModuleRange)
            {
                AddDataAdaptersForTagWithinModuleAddress(currentTag, tagAddressDetails, subColumnName, moduleGroup);
            }
            else
            {
                AddIconsForTagsStartingOutsideModuleAddress(currentTag, tagAddressDetails, subColumnName, moduleGroup);
            }

            // Property containers are decorated only on the adapter paths. The array-icon path
            // returns before reaching this line.
            m_ViewData.DecoratePropertyContainers(moduleGroup, ReadOnly);
        }

        /// <summary>
        /// This function checks if the tag begins in the module addresses
        /// </summary>
        /// <param name="tagStartAddress">Tag start address</param>
        /// <param name="moduleFirstAddress">Module first address</param>
        /// <param name="moduleLastAddress">Module last address</param>
        /// <returns>True if is tag begins in module else false</returns>
        private static bool IsTagBeginsInModuleRange(float tagStartAddress, float moduleFirstAddress, float moduleLastAddress)
        {
            return tagStartAddress >= moduleFirstAddress && tagStartAddress <= moduleLastAddress;
        }

        /// <summary>
        /// This function checks if the tag overlaps the module addresses
        /// </summary>
        /// <param name="tagStartAddress">Tag start address</param>
        /// <param name="moduleFirstAddress">Module first address</param>
        /// <param name="tagEndAddress">Tag end address</param>
        /// <param name="moduleLastAddress">Module end address</param>
        /// <returns>True if is tag overlaps module else false</returns>
        private static bool IsTagOverlapsModuleRange(float tagStartAddress, float moduleFirstAddress, float tagEndAddress, float moduleLastAddress)
        {
            // This case covers a tag that starts before the module and ends inside it, ends
            // included.
            var isTagStartsBeforeModuleOverlap = tagStartAddress < moduleFirstAddress && tagEndAddress >= moduleFirstAddress && tagEndAddress <= moduleLastAddress;
            // This case covers a tag that spans the whole module on both sides.
            var isTagContainsModule = tagStartAddress < moduleFirstAddress && tagEndAddress > moduleLastAddress;

            return isTagStartsBeforeModuleOverlap || isTagContainsModule;
        }

        /// <summary>
        /// This function add's the icon before the value list
        /// and update's sub column of the UDT tags for the respective module address range
        /// which were warped within module value list
        /// </summary>
        /// <param name="tag">Tag</param>
        /// <param name="tagAddressDetails">Tag start and end address details</param>
        /// <param name="subColumnName">Sub column name</param>
        /// <param name="moduleGroup">Grouped module rows</param>
        /// <param name="isTagBeginsInModuleRange">is tag begins in the range</param>
        private void AddUdtArrayIcons(StructureItemWrapper tag, AddressDetails? tagAddressDetails, string subColumnName, IList<ITagRowItem> moduleGroup, bool isTagBeginsInModuleRange)
        {
            var tagStartAddress = tagAddressDetails.Value.StartAddress;
            var tagEndAddress = tagAddressDetails.Value.EndAddress;

            for (int i = 0; i < moduleGroup.Count; i++)
            {
                var gridRow = moduleGroup[i];
                var channelAddressDetails = ChannelHelper.GetChannelAddressDetails(gridRow.IoChannel, AddressService);

                if (null == channelAddressDetails)
                {
                    continue;
                }

                // If the array starts before the module, its name goes on the module's first row,
                // because no row holds its head.
                if (!isTagBeginsInModuleRange && i == 0)
                {
                    UserTagHelper.AddTagNameAdapter(subColumnName, gridRow, tag.FullName);
                }

                var channelEndAddress = channelAddressDetails.Value.EndByteAddress;
                var channelStartAddress = channelAddressDetails.Value.StartAddress;
                var channelEndAddressValue = channelAddressDetails.Value.EndAddress;

                // The order of these checks matters. The first matching shape decides the icon,
                // and a row that matches none gets nothing.
                if (UserTagHelper.IsArrayCoversFirstByteInWord(tagAddressDetails, tagStartAddress, channelStartAddress))
                {
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, tag.FullName, tag.GetGenericAddressString(), TagIconCache.GetUdtTagIcon("ArrayCoversFirstByteInWord"));
                }
                else if (UserTagHelper.IsArrayCoversSecondByteInWord(tagAddressDetails, channelEndAddress, tagEndAddress, channelEndAddressValue))
                {
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, tag.FullName, tag.GetGenericAddressString(), TagIconCache.GetUdtTagIcon("ArrayCoversSecondByteInWord"));
                }
                else if (UserTagHelper.IsArrayCoversFullyWord(tagStartAddress, channelStartAddress, tagEndAddress, channelEndAddressValue))
                {
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, tag.FullName, tag.GetGenericAddressString(), TagIconCache.GetUdtTagIcon("ArrayCoversFullyWord"));
                }
                else if (UserTagHelper.IsArrayHeadCoversFullChannel(tagStartAddress, channelStartAddress, tagEndAddress, channelEndAddressValue))
                {
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, tag.FullName, tag.GetGenericAddressString(), TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteHeadSelectedUn"));
                }
                else if (UserTagHelper.IsMiddleOfTag(tagStartAddress, channelStartAddress, tagEndAddress, channelEndAddressValue))
                {
                    // Rows in the middle or at the foot show an empty name, so the tag name
                    // appears only once, on its head row.
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, string.Empty, tag.GetGenericAddressString(), TagIconCache.GetUdtTagIcon("MiddleOfTag"));
                }
                else if (UserTagHelper.IsArrayFootCoversFullChannel(tagStartAddress, channelStartAddress, tagEndAddress, channelEndAddressValue))
                {
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, string.Empty, tag.GetGenericAddressString(), TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteFootSelectedUn"));
                }
                else if (UserTagHelper.IsArrayCoversPartiallyWordHead(tagStartAddress, channelStartAddress, channelEndAddressValue, tagEndAddress))
                {
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, tag.FullName, tag.GetGenericAddressString(), TagIconCache.GetUdtTagIcon("ArrayCoversPartiallyWordHead"));
                }
                else if (UserTagHelper.IsArrayCoversPartiallyWordFoot(tagStartAddress, channelStartAddress, tagEndAddress, channelEndAddressValue))
                {
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, string.Empty, tag.GetGenericAddressString(), TagIconCache.GetUdtTagIcon("ArrayCoversPartiallyWordFoot"));
                }
            }
        }

        /// <summary>
        /// This function add's the data adapters and icon before the value list
        /// and update's sub column of the UDT tags for the respective module address range
        /// which were warped within module value list
        /// </summary>
        /// <param name="currentTag">Current Tag</param>
        /// <param name="tagAddressDetails">Tag start and end address details</param>
        /// <param name="subColumnName">Sub column name</param>
        /// <param name="moduleGroup">Grouped module rows</param>
        private void AddDataAdaptersForTagWithinModuleAddress(StructureItemWrapper currentTag, AddressDetails? tagAddressDetails,
            string subColumnName, IList<ITagRowItem> moduleGroup)
        {
            ITagRowItem gridRow;
            var tagName = currentTag.FullName;
            // This is the number of direct children. Any struct, even on an analog module, takes
            // the digital icon path.
            var childDepth = currentTag.Children.Count();

            for (int row = 0; row < moduleGroup.Count; row++)
            {
                gridRow = moduleGroup[row];
                var ioChannel = gridRow.IoChannel;

                if (null == gridRow.ChannelAddressDetails)
                {
                    // Missing channel details are computed once and cached on the row.
                    // Rows for which the address service returns none are skipped.
                    var channelAddressDetails = ChannelHelper.GetChannelAddressDetails(ioChannel, AddressService);
                    if (null == channelAddressDetails)
                    {
                        continue;
                    }

                    gridRow.ChannelAddressDetails = channelAddressDetails.Value;
                }

                if (childDepth > 0)
                {
                    // Function for UDT's
                    AddUdtTagAdaptersAndIconsForDigitalModule(tagAddressDetails, gridRow.ChannelAddressDetails, tagName,
                        gridRow, subColumnName);
                }
                else if (gridRow.SignalType == SignalType.Analog)
                {
                    AddUdtTagAdaptersAndIconsForAnalogModule(tagAddressDetails, gridRow.ChannelAddressDetails, tagName,
                        gridRow, subColumnName);
                }
                else
                {
                    AddUdtTagIconForDigitalModule(tagAddressDetails, gridRow.ChannelAddressDetails, tagName, gridRow,
                        subColumnName);
                }
            }
        }

        /// <summary>
        /// This funciton check if module formed any tags overlaping with udt tag address
        /// </summary>
        /// <param name="currentTagAddressDetails">Currently iterating tag address details</param>
        /// <param name="moduleGroup">Module group</param>
        /// <param name="nextTag">Udt next sub tag</param>
        /// <returns>True if udt and module has overlaping addresses else no</returns>
        private bool IsModuleHasOveralappingTags(AddressDetails? currentTagAddressDetails, IList<ITagRowItem> moduleGroup, StructureItemWrapper nextTag)
        {
            var tag = IoChannelUtility.GetIBLTagInterface(nextTag.Browsable);
            var nextTagAddressDetails = ChannelHelper.GetTagAddressDetails(tag);

            // If the next tag has no address, no overlap is reported and the fill continues.
            if (null == nextTagAddressDetails)
            {
                return false;
            }

            for (int row = 0; row < moduleGroup.Count; row++)
            {
                var gridRow = moduleGroup[row];
                var channelAddressDetails = ChannelHelper.GetChannelAddressDetails(gridRow.IoChannel, AddressService);

                if (null == channelAddressDetails)
                {
                    continue;
                }

                // Both flags are true when their tag does not touch the channel. The check returns
                // true for the first channel that both the current tag and the next tag touch.
                var isInModuleAddressRange = currentTagAddressDetails.Value.EndAddress < channelAddressDetails.Value.StartAddress ||
                                             currentTagAddressDetails.Value.StartAddress > channelAddressDetails.Value.EndAddress;

                var isOutsideModuleAddressRange = nextTagAddressDetails.Value.EndAddress < channelAddressDetails.Value.StartAddress ||
                                                  nextTagAddressDetails.Value.StartAddress > channelAddressDetails.Value.EndAddress;

                if (!isInModuleAddressRange && !isOutsideModuleAddressRange)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This function adds and update udt datatag adapters on to udt dynamic column created
        /// </summary>
        /// <param name="tagAddressDetails">Udt tag address details</param>
        /// <param name="channelAddressDetails">Channel address details where the channel lies</param>
        /// <param name="tagName">Udt tag name</param>
        /// <param name="gridRow">Udt tag grid row</param>
        /// <param name="subColumnName">Udt sub columns name</param>
        private void AddUdtTagAdaptersAndIconsForAnalogModule(AddressDetails? tagAddressDetails, AddressDetails? channelAddressDetails, string tagName, ITagRowItem gridRow, string subColumnName)
        {
            // Length is in bits. 1 bit gives 0 (bool), 8 bits give 1 (byte), 16 bits give 2
            // (word), and 32 or more give a dword. A length of 3 bytes matches no branch and adds
            // nothing.
            var tagLength = tagAddressDetails.Value.Length / 8;

            if (tagLength == 0)
            {
                // Bool Adapter
                UserTagHelper.AddBoolAdaptersForAnalogModule(tagAddressDetails, channelAddressDetails, tagName, gridRow, subColumnName);
            }
            else if (tagLength == 1)
            {
                // Byte adapter
                UserTagHelper.AddByteAdaptersForAnalogModules(tagAddressDetails, channelAddressDetails, tagName, gridRow, subColumnName);
            }
            else if (tagLength == 2)
            {
                // Word Adapter
                UserTagHelper.AddWordAdaptersForAnalogModule(tagAddressDetails, channelAddressDetails, tagName, gridRow, subColumnName);
            }
            else if (tagLength >= 4)
            {
                // Dword Adapter
                UserTagHelper.AddDwordAdaptersForAnalogModule(tagAddressDetails, channelAddressDetails, tagName, gridRow, subColumnName);
            }
        }

        /// <summary>
        /// This function add's the icon before the value list
        /// and update's sub column of the UDT tags for the respective module address range
        /// which were warped with in module value list
        /// </summary>
        /// <param name="tagAddressDetails">Tag start and end address details</param>
        /// <param name="channelAddressDetails">Channel start and end address details</param>
        /// <param name="tagName">Tag name</param>
        /// <param name="gridRow">Grid row</param>
        /// <param name="subColumnName">Sub column name</param>
        private void AddUdtTagIconForDigitalModule(AddressDetails? tagAddressDetails, AddressDetails? channelAddressDetails, string tagName, ITagRowItem gridRow, string subColumnName)
        {
            var length = tagAddressDetails.Value.Length / TagConstants.s_ByteLength;
            
            // A length of 0 means less than one byte. Such a tag is shown as fully occupying the
            // channel only where it starts exactly at the channel start.
            if (length == 0 && channelAddressDetails.Value.StartAddress == tagAddressDetails.Value.StartAddress)
            {
                UserTagHelper.AddUdtAdapters(subColumnName, gridRow, tagName, tagAddressDetails.Value.LogicalAddress, TagIconCache.GetUdtTagIcon("FullyOccupiedTag"));
                return;
            }

            AddUdtTagAdaptersAndIconsForDigitalModule(tagAddressDetails, channelAddressDetails, tagName, gridRow, subColumnName);
        }

        /// <summary>
        /// This function add's the icon before the value list
        /// and update's sub column of the UDT tags for the respective module address range
        /// which were warped with in module value list
        /// </summary>
        /// <param name="tagAddressDetails">Tag start and end address details</param>
        /// <param name="channelAddressDetails">Channel start and end address details</param>
        /// <param name="tagName">Tag name</param>
        /// <param name="gridRow">Grid row</param>
        /// <param name="subColumnName">Sub column name</param>
        private void AddUdtTagAdaptersAndIconsForDigitalModule(AddressDetails? tagAddressDetails, AddressDetails? channelAddressDetails, string tagName, ITagRowItem gridRow, string subColumnName)
        {
            var channelFirstValue = channelAddressDetails.Value.StartAddress;
            var tagFistValue = tagAddressDetails.Value.StartAddress;
            var channelLastValue = channelAddressDetails.Value.EndAddress;
            var tagLastValue = tagAddressDetails.Value.EndAddress;

            // Checks run in order: exact head, a head inside the channel, a foot inside the
            // channel, a foot ending with the channel, then the middle. A channel outside the tag
            // matches none and gets nothing.
            if (channelFirstValue == tagFistValue)
            {
                if (channelLastValue == tagLastValue)
                {
                    // Array cover's full byte one tag has only one value
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, tagName, tagAddressDetails.Value.LogicalAddress,
                        TagIconCache.GetUdtTagIcon("ArrayCoversFullyWord"));
                }
                else
                {
                    // Union head
                    UserTagHelper.AddUdtAdapters(subColumnName, gridRow, tagName, tagAddressDetails.Value.LogicalAddress, TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteHeadSelectedUn"));
                }
            }
            else if (channelFirstValue < tagFistValue && channelLastValue >= tagFistValue)
            {
                UserTagHelper.AddUdtAdapters(subColumnName, gridRow, tagName, tagAddressDetails.Value.LogicalAddress, TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordHead"));
            }
            else if (channelFirstValue < tagLastValue && channelLastValue > tagLastValue)
            {
                // Foot and middle rows show an empty name, so the name appears only on the head
                // row.
                UserTagHelper.AddUdtAdapters(subColumnName, gridRow, string.Empty, tagAddressDetails.Value.LogicalAddress, TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordFoot"));
            }
            else if (channelFirstValue > tagFistValue && channelLastValue == tagLastValue)
            {
                UserTagHelper.AddUdtAdapters(subColumnName, gridRow, string.Empty, tagAddressDetails.Value.LogicalAddress, TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteFootSelectedUn"));
            }
            else if (channelFirstValue > tagFistValue && channelFirstValue < tagLastValue)
            {
                // Middle of the tag inside the byte
                UserTagHelper.AddUdtAdapters(subColumnName, gridRow, string.Empty, tagAddressDetails.Value.LogicalAddress, TagIconCache.GetUdtTagIcon("MiddleOfTag"));
            }
        }

        /// <summary>
        /// This function add's icon and gridrows indexes on it if the tag outside the module values
        /// </summary>
        /// <param name="tag">Udt tag</param>
        /// <param name="tagAddressDetails">Udt tag address details</param>
        /// <param name="subColumnName">Sub column name</param>
        /// <param name="moduleGroup">Grouped module rows</param>
        private void AddIconsForTagsStartingOutsideModuleAddress(StructureItemWrapper tag, AddressDetails? tagAddressDetails, string subColumnName, IList<ITagRowItem> moduleGroup)
        {
            if (null != tagAddressDetails)
            {
                var tagAddressStart = tagAddressDetails.Value.StartAddress;
                var tagAddressEnd = tagAddressDetails.Value.EndAddress;

                for (int row = 0; row < moduleGroup.Count; row++)
                {
                    var gridRow = moduleGroup[row];
                    var channelAddressDetails = ChannelHelper.GetChannelAddressDetails(gridRow.IoChannel, AddressService);

                    if (null == channelAddressDetails)
                    {
                        continue;
                    }

                    var tagContainer = gridRow.PropertyContainer as TagPropertyContainer;
                    if (null == tagContainer)
                    {
                        continue;
                    }

                    // The tag starts before this module, so the name goes on the module's first
                    // row, provided that row has channel details and a tag container.
                    if (row == 0)
                    {
                        UserTagHelper.AddTagNameAdapter(subColumnName, tagContainer, tag.FullName);
                    }

                    var channelAddressStart = channelAddressDetails.Value.StartAddress;
                    var channelAddressEnd = channelAddressDetails.Value.EndAddress;

                    // Rows that hold the tag's start byte match none of these branches and get no
                    // icon here.
                    if (channelAddressStart > tagAddressStart && channelAddressEnd < tagAddressEnd)
                    {
                        // Icon 'Middle of Tag' for the followings byte of the tag
                        UserTagHelper.AddTagIconAndAddressAdapters(subColumnName, TagIconCache.GetUdtTagIcon("MiddleOfTag"), tag.GetGenericAddressString(), tagContainer);
                    }
                    else if (channelAddressStart < tagAddressEnd && channelAddressEnd > tagAddressEnd)
                    {
                        // Icon 'AList Byte In Word Foot' for the 2nd byte of the tag
                        UserTagHelper.AddTagIconAndAddressAdapters(subColumnName, TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordFoot"), tag.GetGenericAddressString(), tagContainer);
                    }
                    else if (channelAddressStart > tagAddressStart && channelAddressEnd == tagAddressEnd)
                    {
                        // Icon 'AList Byte Foot' for the last value of the tag
                        UserTagHelper.AddTagIconAndAddressAdapters(subColumnName, TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteFootSelectedUn"), tag.GetGenericAddressString(), tagContainer);
                    }
                }
            }
        }

        #region Dispose Pattern
        /// <summary>
        /// Dispose All Events event handler ...
        /// </summary>
        private void UnregisterVisibilityChnagedEvents()
        {
            // Unsubscribing is skipped if the grid or its columns are already gone.
            if (null == m_Grid || null == m_Grid.Body || null == ((IGridElementAccess)m_Grid.Body).Columns)
            {
                return;
            }

            foreach (Column column in ((IGridElementAccess)m_Grid.Body).Columns)
            {
                if (!IsStandardTagColumn(column))
                {
                    column.VisibilityChangedEvent -= OnVisibilityChangedEvent;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls do nothing. The base class is still disposed
            // exactly once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Errors are cleared and released before handlers are removed. A later
                    // visibility event would then find m_UdtErrorInfos null.
                    if (m_UdtErrorInfos != null)
                    {
                        m_UdtErrorInfos.Clear();
                        m_UdtErrorInfos = null;
                    }

                    UnregisterVisibilityChnagedEvents();
                }

                base.Dispose(disposing);
                disposedValue = true;
            }
        }

        #endregion

    }
}
