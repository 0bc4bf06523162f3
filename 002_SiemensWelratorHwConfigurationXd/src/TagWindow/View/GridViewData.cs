/*
 * Builds the rows and columns of a tag grid from either a set of I/O channels or a list of PLC
 * tags, and decides how each cell is painted and edited. Initialize registers the fixed columns.
 * One of the two UpdateTagEditor overloads then walks its input and wraps each item's values in a
 * TagPropertyContainer owned by a GridRowItem. Each new row is chained after the previous one's
 * identifier, with EmptyRow separators that carry a device item name. Optionally, every adapter is
 * then wrapped read-only. When drawn, ObjectAttributeFactory and CellDescriptionFactory map each
 * row and column to an adapter, painter and editor, and attribute changes leave through
 * OnViewDataChanged.
 */
#region Imports
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;
using SignalType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.SignalType;
#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// Grid data source that adds tag-specific row building and cell decoration on top of
    /// ViewData's generic row and column handling.
    /// </summary>
    internal class GridViewData : ViewData
    {
        #region Private variables
        /// <summary>
        /// Column identifier of the icon column; the other header fields below are likewise
        /// identifiers, compared against colIdent in CellDescriptionFactory and
        /// IsStandardColumnHeader.
        /// </summary>
        private string m_ColumnHeaderIcon;
        private string m_ColumnHeaderName;
        private string m_ColumnHeaderType;
        private string m_ColumnHeaderAddress;
        private string m_ColumnHeaderTagTable;
        private string m_ColumnHeaderComment;
        #endregion


        #region Delegates
        /// <summary>
        /// Signature of OnViewDataChanged; it carries the sender and TagInfo received from a row's
        /// TagPropertyContainer.
        /// </summary>
        public delegate void ViewDataChanged(object sender, TagInfo tagDetails);
        #endregion



        #region Public Events
        /// <summary>
        /// Raised by OnTagAttributeChanged, which is subscribed to each inserted row's container by
        /// both UpdateTagEditor overloads.
        /// </summary>
        public event ViewDataChanged OnViewDataChanged;
        #endregion

        #region Public Properties
        /// <summary>
        /// PLC object whose linked tag tables feed the tag table drop-down; the tag-list overload
        /// also reads its name for the station header row, so it must be set before that overload
        /// is called with isStartObjectAStation true.
        /// </summary>
        public ICoreObject PlcCoreObject { get; set; }
        #endregion



        #region Public Functions
        /// <summary>
        /// The identifiers set here are the same values Initialize passes to AddColumn, so renaming
        /// one changes both the column and every comparison against it.
        /// </summary>
        public GridViewData()
        {

            this.m_ColumnHeaderIcon = "Tag_Icon";
            this.m_ColumnHeaderName = "Text_Name";
            this.m_ColumnHeaderType = "Text_Type";
            this.m_ColumnHeaderAddress = "Text_Address";
            this.m_ColumnHeaderTagTable = "Text_TagTable";
            this.m_ColumnHeaderComment = "Text_Comment";

        }

        /// <summary>
        /// The header identifiers are only cleared on an explicit dispose; base cleanup runs in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.m_ColumnHeaderIcon = null;
                this.m_ColumnHeaderName = null;
                this.m_ColumnHeaderType = null;
                this.m_ColumnHeaderAddress = null;
                this.m_ColumnHeaderTagTable = null;
                this.m_ColumnHeaderComment = null;
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Registers the six data columns in display order, then the row-header column, whose
        /// "_rowheadercolumn_" id is one of those IsStandardColumnHeader treats as fixed; only the
        /// last one passes 1 as the final argument.
        /// </summary>
        public void Initialize()
        {
            AddColumn(this.m_ColumnHeaderIcon, "Tag_Icon", null, 0);
            AddColumn(this.m_ColumnHeaderName, "TagName", null, 0);
            AddColumn(this.m_ColumnHeaderType, "TagType", null, 0);
            AddColumn(this.m_ColumnHeaderAddress, "Address", null, 0);
            AddColumn(this.m_ColumnHeaderTagTable, "TagTable", null, 0);
            AddColumn(this.m_ColumnHeaderComment, "Comment", null, 0);
            AddColumn("_rowheadercolumn_", "RowCaption", null, 1);
        }



        /// <summary>
        /// Yields null when the channel is not an IServiceProvider or when it provides no
        /// IPropertyContainer service.
        /// </summary>
        public static IPropertyContainer GetPropertyContainer(IBrowsable channel)
        {
            IServiceProvider serviceProvider = channel as IServiceProvider;
            return serviceProvider?.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
        }



        /// <summary>
        /// Builds one row per I/O channel, starting at the bottom anchor; each InsertRow returns
        /// the new row's identifier, which becomes the anchor for the next insert.
        /// </summary>
        public void UpdateTagEditor(IGrid grid, IBrowsableCollection channels, bool isStartObjectAStation, bool readOnly)
        {
            object actRowIdentifier = AreaDescription.BottomRow;

            IoType prevIoType = IoType.None;
            SignalType prevSignalType = SignalType.None;
            string deviceItemName = string.Empty;

            // Only the first element is checked for the station header row, so its device item
            // name labels the whole block.
            if (channels.Count != 0)
            {
                IIoChannel ioChannel = channels[0] as IIoChannel;

                if (ioChannel != null && isStartObjectAStation)
                {
                    deviceItemName = DeviceItemName(ioChannel.DeviceItem);
                    InsertEmptyRow(actRowIdentifier, true, deviceItemName);
                }
            }

            // Items that are not I/O channels are skipped; a row reaches the grid only when the
            // channel is also a property container and has a tag collection.
            foreach (var item in channels)
            {
                IIoChannel ioChannel = item as IIoChannel;
                if (ioChannel == null) continue;

                // build a new row for every channel
                GridRowItem gridRowItem = new GridRowItem();
                IPropertyContainer channelPropContainer = item as IPropertyContainer;

                if (channelPropContainer != null)
                {
                    TagPropertyContainer builtInTagPropertyContainer = new TagPropertyContainer();
                    // The name starts empty here; tag names are written onto the row item by
                    // AddExactMatchTagsDetails instead.
                    TagPropertyAdapter nameAdapter = new TagPropertyAdapter(IoChannelConstants.IoChannelName, String.Empty);
                    TagPropertyAdapter typeAdapter = new TagPropertyAdapter(IoChannelConstants.IoChannelType, channelPropContainer[IoChannelConstants.IoChannelType].PropertyValue.ToString());
                    TagPropertyAdapter addressAdapter = new TagPropertyAdapter(IoChannelConstants.IoChannelAddress, channelPropContainer[IoChannelConstants.IoChannelAddress].PropertyValue.ToString());
                    TagPropertyAdapter tagTableAdapter = new TagPropertyAdapter("TagTable", String.Empty);
                    TagPropertyAdapter commentAdapter = new TagPropertyAdapter("Comment", String.Empty);

                    // The icon adapter is added only for a valid image resource, so some channel
                    // rows have no IoChannelFinalIcon adapter at all.
                    ImageResource imageResource = (ImageResource)channelPropContainer[IoChannelConstants.IoChannelFinalIcon].PropertyValue;
                    if (imageResource.IsValid)
                    {
                        TagPropertyAdapter iconAdapter = new TagPropertyAdapter(IoChannelConstants.IoChannelFinalIcon, imageResource.Icon);
                        builtInTagPropertyContainer.AddPropertyAdapter(iconAdapter);
                    }

                    builtInTagPropertyContainer.AddPropertyAdapter(nameAdapter);
                    builtInTagPropertyContainer.AddPropertyAdapter(typeAdapter);
                    builtInTagPropertyContainer.AddPropertyAdapter(addressAdapter);
                    builtInTagPropertyContainer.AddPropertyAdapter(tagTableAdapter);
                    builtInTagPropertyContainer.AddPropertyAdapter(commentAdapter);
                    builtInTagPropertyContainer.ContainerOwner = gridRowItem;

                    gridRowItem.PropertyContainer = builtInTagPropertyContainer;
                    gridRowItem.IoChannel = ioChannel;
                    gridRowItem.IoType = ioChannel.IoChannelIdProperty.IoType;
                    gridRowItem.SignalType = ioChannel.IoChannelIdProperty.SignalType;

                    if (ioChannel.BLTagsCollection != null)
                    {
                        // Splits the channel's tags into exact matches and the rest; Except also
                        // drops duplicates, e.g. tags {A, B, C} with exact match {B} give exact
                        // [B] and mismatched [A, C].
                        var exactMatchTagsList = ioChannel.ExactMatchBLTagCollection.ToList();
                        var mismatchedBLTags = ioChannel.BLTagsCollection.Except(ioChannel.ExactMatchBLTagCollection).ToList();
                        AddExactMatchTagsDetails(exactMatchTagsList, gridRowItem);
                        AddMismatchedSingleTagDetails(mismatchedBLTags, gridRowItem, grid);
                        // Attribute changes and tag-table lookups are wired only for rows that are
                        // actually inserted.
                        builtInTagPropertyContainer.OnTagAttributeChanged += OnTagAttributeChanged;
                        tagTableAdapter.OnLoadStandardValues += GetTagTables;

                        // A separator row goes in whenever the IO or signal type changes from the
                        // previous inserted row; the first row never gets one because the previous
                        // values start as None.
                        if (IsNonContinuousAddress(prevIoType, gridRowItem, prevSignalType))
                        {
                            actRowIdentifier = InsertEmptyRow(actRowIdentifier, true, isStartObjectAStation ? DeviceItemName(ioChannel.DeviceItem) : String.Empty);
                        }

                        // Chain the next row after this one and remember its types for the next
                        // continuity check.
                        actRowIdentifier = InsertRow(gridRowItem, actRowIdentifier, true);
                        prevIoType = gridRowItem.IoType;
                        prevSignalType = gridRowItem.SignalType;
                    }
                }
            }

            // For a non-station start object, deviceItemName is still empty, so the trailing
            // separator carries no name.
            if (!isStartObjectAStation)
                InsertEmptyRow(actRowIdentifier, true, deviceItemName);

            // Read-only decoration runs after every row exists, so it covers rows added by this
            // call as well.
            DecoratePropertyContainers(this.GetAllGridRows(), readOnly);
        }

        /// <summary>
        /// Joins the names, tag tables and comments of all exact-match tags with "|", e.g. T1
        /// (table Default, comment x) and T2 (table Default, no comment) give "T1|T2",
        /// "Default|Default" and "x".
        /// </summary>
        private void AddExactMatchTagsDetails(IList<IBLTag> exactMatchedTags, ITagRowItem gridRowItem)
        {
            var tagName = new StringBuilder();
            var tagTable = new StringBuilder();
            var tagComment = new StringBuilder();
            if (exactMatchedTags.Count > 0)
            {
                for (int i = 0; i < exactMatchedTags.Count; i++)
                {
                    IBLTag tag = exactMatchedTags[i];
                    // Null entries are skipped without adding a separator.
                    if (tag == null)
                        continue;

                    // An empty builder marks the first tag, which is written without a leading
                    // "|"; empty comments add no segment, so comment segments need not line up
                    // with name segments.
                    if (tagName.Length == 0)
                    {
                        tagName.Append(tag.Name);
                        tagTable.Append(GetTagTableNameFromCoreObject(tag.TagTable));
                        if (!string.IsNullOrEmpty(tag.Comment))
                            tagComment.Append(tag.Comment);
                    }
                    else
                    {
                        tagName.Append("|").Append(tag.Name);
                        tagTable.Append("|").Append(GetTagTableNameFromCoreObject(tag.TagTable));
                        if (!string.IsNullOrEmpty(tag.Comment))
                            tagComment.Append("|").Append(tag.Comment);
                    }
                }
                // The row keeps its previous values when every tag was null.
                if (tagName.Length != 0)
                {
                    gridRowItem.TagName = tagName.ToString();
                    gridRowItem.TagTable = tagTable.ToString();
                    gridRowItem.Comment = tagComment.ToString();
                }
                tagName.Length = 0;
                tagTable.Length = 0;
                tagComment.Length = 0;
            }
        }

        /// <summary>
        /// Each non-null tag that is not a struct gets its own dynamic column in
        /// AddDynamicColumnForSimpleTag; struct tags add nothing here.
        /// </summary>
        private void AddMismatchedSingleTagDetails(IList<IBLTag> mismatchedTags, ITagRowItem gridRowItem,
            IGrid grid)
        {
            if (mismatchedTags.Count > 0)
            {
                for (int i = 0; i < mismatchedTags.Count; i++)
                {
                    IBLTag tag = mismatchedTags[i];
                    if (tag != null && !UserTagHelper.IsStruct(tag))
                    {
                        AddDynamicColumnForSimpleTag(grid, gridRowItem, tag);
                    }

                }
            }
        }

        /// <summary>
        /// Receives a device item or the PLC object despite the parameter name; yields an empty
        /// string when the object has no ICoreAttributes set.
        /// </summary>
        private string DeviceItemName(ICoreObject channel)
        {
            ICoreAttributes coreAttributes = channel.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            return coreAttributes == null ? string.Empty : coreAttributes.Name;
        }

        /// <summary>
        /// True only when a previous row exists and its IO or signal type differs, e.g. previous
        /// Input/Digital and current Output/Digital gives true, while previous None/None gives
        /// false.
        /// </summary>
        private bool IsNonContinuousAddress(IoType prevChannelIoType, ITagRowItem gridRowItem,
            SignalType prevChannelSignalType)
        {
            return (prevChannelIoType != IoType.None && prevChannelIoType != gridRowItem.IoType)
                   || (prevChannelSignalType != SignalType.None && !(prevChannelSignalType == gridRowItem.SignalType));
        }

        /// <summary>
        /// Adds one read-only column per distinct "name (type)" pair and fills this row's cell with
        /// an icon and address adapter when the tag's address relates to the channel's address.
        /// </summary>
        private void AddDynamicColumnForSimpleTag(IGrid grid, ITagRowItem row, IBLTag blTag)
        {
            var tagContainer = row.PropertyContainer as TagPropertyContainer;
            if (tagContainer == null)
                return;

            // Without a data type or a resolvable tag address, nothing is added, not even the
            // column.
            if (blTag.DataType == null)
                return;
            AddressDetails? tagAddress = ChannelHelper.GetTagAddressDetails(blTag);
            if (!tagAddress.HasValue)
                return;

            IIoChannel ioChannel = row.IoChannel;
            string typeName = blTag.DataType.DisplayName;


            //Column Name
            string columnName = string.Format("{0} ({1})", blTag.Name, typeName);

            // The column is created once per grid and then shared by every row that has a tag with
            // the same name and type; it is registered both here and in the grid itself.
            if (grid.Body.Columns.IndexOf(columnName) == -1)
            {
                this.AddColumn(columnName, columnName, null, 0);
                grid.AddColumn(columnName);
                Column column = grid.Body.Columns[columnName];
                column.Painter = new StringCellPainter();
                column.Editor = new StringCellEditor();
                column.ReadOnly = true;
                column.Width = 100;
            }

            // The column already exists at this point, so when the channel address cannot be
            // resolved the cell simply stays empty for this row.
            IAddressServiceProvider addressServiceProvider = AddressServiceUtility.GetAddressServiceProvider(ioChannel.DeviceItem);
            AddressDetails? channelAddress = ChannelHelper.GetChannelAddressDetails(ioChannel,
                addressServiceProvider);
            if (!channelAddress.HasValue)
                return;

            object icon;
            // Analog channels compare the tag address against the channel's start and end byte
            // addresses; all other signal types use the digital helper with the full channel
            // address.
            if (ioChannel.IoChannelIdProperty.SignalType == SignalType.Analog)
                icon = TagUtility.GetTagIconForAnalogModule(tagAddress,
                    channelAddress.Value.StartByteAddress, channelAddress.Value.EndByteAddress);
            else
                icon = TagUtility.AddTagIconForDigitalModule(tagAddress, channelAddress);

            // A null icon means no adapters are added, leaving the dynamic cell empty.
            if (icon != null)
                UserTagHelper.AddTagIconAndAddressAdapters(columnName, icon, blTag.LogicalAddress, tagContainer);
        }

        /// <summary>
        /// Forwards a row container's change event to OnViewDataChanged; nothing is raised when
        /// there are no subscribers.
        /// </summary>
        private void OnTagAttributeChanged(object sender, TagInfo tagDetails)
        {
            OnViewDataChanged?.Invoke(sender, tagDetails);
        }


        /// <summary>
        /// Reads the identifiers of every row across all columns; returns null when no area data is
        /// available, which DecoratePropertyContainers accepts.
        /// </summary>
        public object[] GetAllGridRows()
        {
            IAreaData areaData = RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, (object[])AreaDescription.AllRows));
            return areaData == null ? null : areaData.ContainedArea.RowIdentifiers;
        }




        /// <summary>
        /// Supplies the choices for the tag table drop-down via OnLoadStandardValues; yields an
        /// empty list when no PLC object is set and null when the linked-object query returns null.
        /// </summary>
        private IList<string> GetTagTables()
        {
            // create return value: tag tables collection
            IList<String> tagTables = new List<String>();

            if (this.PlcCoreObject == null)
                return tagTables;


            // search for tag tables below plc
            IObjectTypeInfo[] objectTypes = new IObjectTypeInfo[1];
            // The single-element type filter restricts the linked-object search to tag table
            // objects.
            objectTypes[0] = this.PlcCoreObject.Persistence.Meta.GetObjectType(typeof(TagTableData).FullName);

            // The linked collection is disposed once the names have been copied out.
            using (ICoreObjectCollection tagTablesList = this.PlcCoreObject.GetLinkedObjects(TagTableData.InRelations.InverseTarget, objectTypes, GetLinkedObjectsFlags.ExcludeTartgtPartner | GetLinkedObjectsFlags.OtherHalfOfTwohalfedBothRelation))
            {
                if (tagTablesList == null)
                    return null;

                // fill the result values
                foreach (ICoreObject tagTable in tagTablesList)
                {
                    ICoreAttributes tagTableAttributes = (ICoreAttributes)tagTable.GetAttributeSet(typeof(ICoreAttributes));
                    tagTables.Add(tagTableAttributes.Name);
                }
            }

            return tagTables
                ;
        }





        /// <summary>
        /// Builds one row per PLC tag, starting at the top anchor; null tags and tags without a
        /// logical address produce no row.
        /// </summary>
        public void UpdateTagEditor (IList<IBLTag> plcTagCollection, bool isStartObjectAStation, bool readOnly)
        {

            if (plcTagCollection == null)
                return;


            // Each InsertRow returns the new row's identifier, which becomes the anchor for the
            // next tag.
            object actRowIdentifier = AreaDescription.TopRow;

            // For a station start object, the PLC object's name labels the leading separator row.
            string deviceItemName = isStartObjectAStation ? DeviceItemName(this.PlcCoreObject) : String.Empty;
            // Every tag row in this overload shares the same IO_Tag icon.
            Icon icon = TagWindowResources.IO_Tag;

            // insert empty row if the start object is a station
            if (isStartObjectAStation)
                InsertEmptyRow(actRowIdentifier, true, deviceItemName);


            // insert all tags into their rows
            foreach (IBLTag blTag in plcTagCollection)
            {

                if (blTag == null)
                    continue;

                if (String.IsNullOrEmpty(blTag.LogicalAddress))
                    continue;

                // build a new row for every tag
                GridRowItem gridRowItem = new GridRowItem();
                TagPropertyContainer builtInTagPropertyContainer = new TagPropertyContainer();
                TagPropertyAdapter nameAdapter = new TagPropertyAdapter(IoChannelConstants.IoChannelName, blTag.Name);
                TagPropertyAdapter typeAdapter = new TagPropertyAdapter(IoChannelConstants.IoChannelType, blTag.DataType);
                TagPropertyAdapter addressAdapter = new TagPropertyAdapter(IoChannelConstants.IoChannelAddress, blTag.LogicalAddress);
                TagPropertyAdapter tagTableAdapter = new TagPropertyAdapter("TagTable", String.Empty);
                TagPropertyAdapter commentAdapter = new TagPropertyAdapter("Comment", String.Empty);
                // The tag table adapter is added before the address adapter here, unlike the
                // channel overload.
                TagPropertyAdapter iconAdapter = new TagPropertyAdapter(IoChannelConstants.IoChannelFinalIcon, icon);

                builtInTagPropertyContainer.AddPropertyAdapter(iconAdapter);
                builtInTagPropertyContainer.AddPropertyAdapter(nameAdapter);
                builtInTagPropertyContainer.AddPropertyAdapter(typeAdapter);
                builtInTagPropertyContainer.AddPropertyAdapter(tagTableAdapter);
                builtInTagPropertyContainer.AddPropertyAdapter(addressAdapter);
                builtInTagPropertyContainer.AddPropertyAdapter(commentAdapter);
                builtInTagPropertyContainer.ContainerOwner = gridRowItem;

                gridRowItem.PropertyContainer = builtInTagPropertyContainer;

                // Icon, tag table and comment are only set for named tags; the comment adapter is
                // then synchronised with the row item's comment.
                if (!string.IsNullOrEmpty(nameAdapter.PropertyValue.ToString()))
                {
                    gridRowItem.TagIcon = icon;
                    gridRowItem.TagTable = GetTagTableNameFromCoreObject(blTag.TagTable);
                    gridRowItem.Comment = blTag.Comment;
                    commentAdapter.PropertyValue = gridRowItem.Comment;
                }

                // Tag table choices are loaded on demand through GetTagTables each time the
                // drop-down asks for them.
                tagTableAdapter.OnLoadStandardValues += GetTagTables;
                gridRowItem.Address = blTag.LogicalAddress;

                // Fire event on attribute changed
                builtInTagPropertyContainer.OnTagAttributeChanged += OnTagAttributeChanged;

                actRowIdentifier = InsertRow(gridRowItem, actRowIdentifier, true);
            }

            // insert empty row if the start object is not a station
            if (!isStartObjectAStation)
                InsertEmptyRow(actRowIdentifier, true, deviceItemName);

            // As in the channel overload, read-only wrapping runs once all rows are present.
            DecoratePropertyContainers(this.GetAllGridRows(), readOnly);
        }

        /// <summary>
        /// Expects a non-null object that exposes ICoreAttributes; its Name becomes the displayed
        /// tag table.
        /// </summary>
        private string GetTagTableNameFromCoreObject(ICoreObject coreObject)
        {
            ICoreAttributes tagTableAttributes = (ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes));
            return tagTableAttributes.Name;
        }


        /// <summary>
        /// Inserts a separator row whose only adapter is the name, fills its RowCellAssoc entry
        /// with the row item and an empty row header, and returns the row item as the next anchor;
        /// a null anchor throws.
        /// </summary>
        private object InsertEmptyRow(object startingRowIdentifier, bool directionFlag, string moduleName)
        {
            if (startingRowIdentifier == null)
                throw new ArgumentNullException("startingRowIdentifier");

            // create empty row
            EmptyRow emptyRowItem = new EmptyRow();

            // fill the BaseGridDataItem
            var emptyRowContainer = new TagPropertyContainer();
            TagPropertyAdapter nameAdapter = new TagPropertyAdapter(IoChannelConstants.IoChannelName, moduleName);
            emptyRowContainer.AddPropertyAdapter(nameAdapter);
            emptyRowItem.PropertyContainer = emptyRowContainer;

            // insert the row
            base.InsertRow(startingRowIdentifier, directionFlag, emptyRowItem, null);

            // add an empty row to RowCellAssoc so that we don't get exceptions in area calculation
            IList emptyRowCells = (IList)RowCellAssoc[emptyRowItem];

            // add one cell per column, although only one can be shown
            emptyRowCells.Add(emptyRowItem);

            // add a row header
            emptyRowCells.Add(new RowHeaderObject(string.Empty));
            return emptyRowItem;
        }

        /// <summary>
        /// Inserts a data row keyed by its RowIdent, records the row item and its row header in
        /// RowCellAssoc, and returns RowIdent as the next anchor; a null item or anchor throws.
        /// </summary>
        private object InsertRow(BaseGridDataItem data, object startingRowIdentifier, bool directionFlag)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            if (startingRowIdentifier == null)
                throw new ArgumentNullException("startingRowIdentifier");

            // insert the row
            base.InsertRow(startingRowIdentifier, directionFlag, data.RowIdent, null);

            // add the row to RowCellAssoc so that we don't get exceptions in area calculation
            IList rowCells = (IList)RowCellAssoc[data.RowIdent];

            // add one cell per column, although only one can be shown
            rowCells.Add(data);

            // add a row header
            rowCells.Add(new RowHeaderObject(data.RowHeader));
            return data.RowIdent;
        }

        /// <summary>
        /// Does nothing unless readOnly is set; otherwise each tag row's adapters are replaced by
        /// read-only wrappers.
        /// </summary>
        public void DecoratePropertyContainers(IEnumerable<object> gridRows, bool readOnly)
        {
            if (!readOnly)
                return;
            if (gridRows == null || !gridRows.Any())
                return;

            foreach (var row in gridRows)
            {
                var tagRow = row as ITagRowItem;
                if (tagRow == null)
                    continue;

                var propertyContainer = tagRow.PropertyContainer as TagPropertyContainer;
                if (propertyContainer == null)
                    continue;

                foreach (string property in propertyContainer.Properties)
                {
                    IPropertyAdapter rowPropertyAdapter = propertyContainer[property];
                    // Missing adapters and ones that are already ExtendedPropertyAdapter instances
                    // are left as they are.
                    if (rowPropertyAdapter == null || typeof(ExtendedPropertyAdapter).IsInstanceOfType(rowPropertyAdapter))
                        continue;
                    propertyContainer.ExtendPropertyAdapter(property, new ReadOnlyPropertyAdapterWrapper(propertyContainer[property]));
                }
            }
        }

        /// <summary>
        /// Binds a cell to its row's adapter for the member; other row kinds fall through to the
        /// base factory.
        /// </summary>
        public override ObjectAttribute ObjectAttributeFactory(object refferedObject, string member)
        {
            ITagRowItem objekt = refferedObject as GridRowItem;
            if (objekt != null)
            {
                ObjectAttribute objAttribute = new ObjectAttribute(refferedObject, member);
                if (!string.IsNullOrEmpty(member))
                    objAttribute.PropertyAdapter = objekt.GetPropertyAdapter(member);

                return objAttribute;
            }

            // Separator rows expose only their "TagName" adapter, so their module name shows in
            // the name column and every other cell stays blank.
            var emptyRow = refferedObject as EmptyRow;
            if (emptyRow != null)
            {
                ObjectAttribute objAttribute = new ObjectAttribute(refferedObject, member);
                if (!string.IsNullOrEmpty(member) && member == "TagName")
                    objAttribute.PropertyAdapter = emptyRow.GetPropertyAdapter(member);

                return objAttribute;
            }
            return base.ObjectAttributeFactory(refferedObject, member);
        }



        /// <summary>
        /// Chooses painter and editor per cell: a null attribute and non-tag rows go to the base
        /// factory, dynamic tag columns get a UDT icon cell when one is set, and fixed columns get
        /// type-specific painters and editors.
        /// </summary>
        public override CellDescription CellDescriptionFactory(ObjectAttribute objAttribute, ItemHashtable itemHash, string colIdent, object rowIdent)
        {

            if (objAttribute == null)
                return base.CellDescriptionFactory(null, itemHash, colIdent, rowIdent);


            // check if the row is a tag row. Otherwise do the CellDescriptionFactory from the grid library
            ITagRowItem gridRowItem = rowIdent as ITagRowItem;
            if (gridRowItem == null)
                return base.CellDescriptionFactory(objAttribute, itemHash, colIdent, rowIdent);

            CellDescription cellDescription;
            if (CellDescriptionForUdtIcon(objAttribute, colIdent, gridRowItem, out cellDescription))
                return cellDescription;

            CellDescription cell = new CellDescription(objAttribute);

            // The tag table column is a drop-down list, so only values from GetTagTables can be
            // chosen.
            if (colIdent == this.m_ColumnHeaderTagTable)
            {
                cell.CellPainter = new ComboBoxCellPainter();
                cell.CellEditor = new ComboBoxCellEditor();
                ((ComboBoxCellEditor)cell.CellEditor).DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            }

            //  String cells:
            if (colIdent == this.m_ColumnHeaderName || colIdent == this.m_ColumnHeaderComment)
            {
                cell.CellPainter = new StringCellPainter();
                cell.CellEditor = new StringCellEditor();
            }

            // Rows without a tag name keep the default icon cell and stay editable.
            if (!string.IsNullOrEmpty(gridRowItem.TagName))
            {
                if (colIdent == "Tag_Icon")
                {
                    CellDescription iconCell = new CellDescription(objAttribute);
                    iconCell.CellPainter = new ImageCellPainter();
                    iconCell.CellPainter.LeftSideImage = ((ITagRowItem)objAttribute.ReferringObject).TagIcon;
                    iconCell.CellPainter.ShowLeftArea = true;
                    return iconCell;
                }

                // Read-only rows lose their editor, and their name cell is tinted to mark them;
                // the name cell has a StringCellPainter from above, so its BackColor can be set.
                if (UserTagHelper.IsReadonlyRow(gridRowItem))
                {
                    cell.CellEditor = null;

                    if(colIdent == this.m_ColumnHeaderName)
                        cell.CellPainter.BackColor = Color.NavajoWhite;
                }


            }

            return cell;
        }

        /// <summary>
        /// Applies only to dynamic tag columns and looks up an adapter named after the column plus
        /// "UdtIcon", e.g. "Motor1 (Bool)UdtIcon"; if it holds a value, the result is a string cell
        /// showing that icon on its left.
        /// </summary>
        private bool CellDescriptionForUdtIcon(ObjectAttribute objAttribute, string colIdent, ITagRowItem gridRowItem, out CellDescription cellDescription)
        {
            cellDescription = null;
            if (IsStandardColumnHeader(colIdent))
                return false;
            var udtIconAdapter = gridRowItem.PropertyContainer[colIdent + "UdtIcon"];
            if (udtIconAdapter == null || udtIconAdapter.PropertyValue == null)
                return false;

            CellDescription cell = new CellDescription(objAttribute)
            {
                CellPainter = new StringCellPainter(),
                CellEditor = new StringCellEditor()
            };
            cell.CellPainter.LeftSideImage = gridRowItem.PropertyContainer[colIdent + "UdtIcon"].PropertyValue as Icon;
            cell.CellPainter.ShowLeftArea = true;
            cellDescription = cell;
            return true;
        }

        /// <summary>
        /// The literal "Tag_Icon" equals the icon column's identifier, and "_rowheadercolumn_"
        /// matches the row-header id registered in Initialize.
        /// </summary>
        private bool IsStandardColumnHeader(string colIdent)
        {
            return colIdent == "_rowheadercolumn_" || colIdent == "Tag_Icon" || colIdent == this.m_ColumnHeaderName || colIdent == this.m_ColumnHeaderType || colIdent == this.m_ColumnHeaderAddress || colIdent == this.m_ColumnHeaderTagTable || colIdent == this.m_ColumnHeaderComment;
        }


        #endregion
    }
}
