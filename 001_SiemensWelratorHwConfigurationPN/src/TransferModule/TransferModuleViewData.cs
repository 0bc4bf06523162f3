namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Basics.Utilities;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.UI.Controls.Grid;
    using Siemens.Welrator.HwConfiguration.Application.UserInterface.TypeEditors;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Constants;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
    using Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule._Interfaces;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Represents the data for a table, that is based on the IProTIA Grid framework.
    /// </summary>
    [CLSCompliant(false)]
    internal partial class TransferModuleViewData : ViewData
    {
        #region ---------   VARIABLE - DECLARATIONS   ------------

        /// <summary>
        /// Translatable string.
        /// Is used to cache the string for better performances.
        /// </summary>
        internal static readonly MultiLanguageString HeadingTransferModuleIOType = new MultiLanguageString("Heading_TransferModule_IOType", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions));
        /// <summary>
        /// The name of the column
        /// </summary>
        internal const string TargetOffsetColumnName = "TargetOffset";
        /// <summary>
        /// The name of the column
        /// </summary>
        internal const string RemoteModuleColumnName = "RelatedModule";
        /// <summary>
        /// The name of the column
        /// </summary>
        internal const string IOTypeColumnName = "IOType";
        /// <summary>
        /// The name of the column
        /// </summary>
        internal const string SourceOffsetColumnName = "SourceOffset";
        /// <summary>
        /// The name of the column
        /// </summary>
        internal const string LengthColumnName = "Length";
        /// <summary>
        /// In case of invalid offset value this string is entered in the cell.
        /// </summary>
        internal const string InvalidValue = "INVALID";
        /// <summary>
        /// The name of the command router service.
        /// </summary>
        private const string c_CommandRouter = "Siemens.Automation.CommonServices.CommandRouter";
        /// <summary>
        /// The id of the delete command.
        /// </summary>
        private const string m_DeleteCommand = "Application.Delete";

        #endregion

        #region _Member_Vars_
        private TransferModuleRelationWrapperContainer m_TransferModuleRelationContainer;
        private readonly IConfigObject m_ConfigObject;
        private readonly IConfigObject m_InterfaceSubmodule;
        private ICommandRouter m_TransferModuleCommandRouter;
        private TransferModuleRelationCommandTarget m_TransferModuleCommandTarget;
        #endregion

        #region _Properties_

        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>The data source.</value>
        internal List<TransferModuleRelationWrapper> DataSource
        {
            get
            {
                // Null until the container is assigned; callers that enumerate this (UpdateView,
                // GetIndexOfItem) throw NullReferenceException when no container is set.
                return m_TransferModuleRelationContainer?.Container;
            }
        }

        /// <summary>
        /// Gets or sets the transfer module relation container.
        /// </summary>
        /// <value>The transfer module relation container.</value>
        internal TransferModuleRelationWrapperContainer TransferModuleRelationContainer
        {
            get { return this.m_TransferModuleRelationContainer; }
            set { this.m_TransferModuleRelationContainer = value; }
        }

        /// <summary>
        /// Gets or sets the grid.
        /// </summary>
        /// <value>The grid.</value>
        internal Grid Grid
        {
            get;
            set;
        }
        #endregion

        #region _Con_Destructor_
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferModuleViewData"/> class.
        /// </summary>
        /// <param name="configObject">The configuration object.</param>
        /// <param name="interfaceSubmodule">The configuration object.</param>
        /// <exception cref="ArgumentNullException">configObject</exception>
        public TransferModuleViewData(IConfigBase configObject, IConfigBase interfaceSubmodule)
            : base()
        {
            // Both objects are required: m_ConfigObject supplies the facade for loading the
            // command router, and m_InterfaceSubmodule is handed to every related-module property
            // adapter.
            this.m_ConfigObject = configObject?.ConfigObject ?? throw new ArgumentNullException("configObject");
            this.m_InterfaceSubmodule = interfaceSubmodule?.ConfigObject ?? throw new ArgumentNullException("interfaceSubmodule");
        }

        #region _Methods_

        /// <summary>
        /// Sets the ContainsHierarchyData property, and is also used to read the current value.
        /// </summary>
        /// <value>
        /// <c>true</c> if [contains hierarchy data]; otherwise, <c>false</c>.
        /// </value>
        public override bool ContainsHierarchyData
        {
            get
            {
                // The grid is always flat; the getter ignores whatever value the setter passes to
                // the base.
                return false;
            }

            protected set
            {
                base.ContainsHierarchyData = value;
            }
        }

        /// <summary>
        /// Update the grid view.
        /// </summary>
        internal void UpdateView()
        {
            // Rebuilds the rows from scratch. Every existing row is removed first, so rows never
            // appear twice after a refresh.
            DeleteRows((object[])AreaDescription.AllRows);
            object rowIdentifier = AreaDescription.TopRow;
            foreach (var item in this.DataSource)
            {
                // Each new row is anchored after the one just inserted, which keeps the grid order
                // the same as the DataSource order. The first row goes below TopRow.
                rowIdentifier = ((object[])InsertRow(rowIdentifier, true, item, null).ContainedArea.RowIdentifiers)[0];
            }
        }

        private bool m_EventHandlersRegistered;

        /// <summary>
        /// This function is called after.
        ///  - initialization
        ///  - data update
        /// This function can be used to i.e. register for event handlers
        /// </summary>
        internal void RegisterEventHandlers()
        {
            // Registration only happens once a grid body exists. If it runs before Grid is
            // assigned, nothing is hooked and the EndEdit validation never runs. A call after a
            // data update, once registered, hooks nothing again.
            if (!m_EventHandlersRegistered && this.Grid != null && this.Grid.Body != null)
            {
                this.Grid.Body.EndEdit += new EditEventHandler(Body_EndEdit);
                // Dispose reads this flag, and only unhooks EndEdit and unregisters the command
                // target when it is set.
                m_EventHandlersRegistered = true;

                this.RegisterTransferModuleRelationCommandTarget();
            }
        }

        /// <summary>
        /// Parses the string with the stringified offset.
        /// Out parameter is 0, when parsing fails.
        /// </summary>
        /// <param name="stringifiedOffset">The stringified offset.</param>
        /// <param name="offsetInBits">The offset based on bits.</param>
        /// <returns>true, if the offset is a valid stringified offset (and parameter offsetInBits contains the value)</returns>
        internal static bool ParseStringifiedOffsetToBits(string stringifiedOffset, out ushort offsetInBits)
        {
            // Accepts "byte" or "byte.bit" with a single bit digit from 0 to 7. For example "5",
            // "5.3" and "12.7" match; "5.8", "-1", "5." and "" do not.
            string stringifiedOffsetPattern = "^[0-9]+([\\.][0-7])?$";
            offsetInBits = 0;

            try
            {
                // A null string makes Regex.IsMatch throw ArgumentNullException, and that is not
                // caught here; only a regex timeout is turned into false.
                if (!Regex.IsMatch(stringifiedOffset, stringifiedOffsetPattern, RegexOptions.Compiled, RegexTimeoutValues.SimplePattern))
                {
                    return false;
                }
            }
            catch (TimeoutException)
            {
                return false;
            }

            char[] separator = new char[] { '.' };
            string[] numbers = stringifiedOffset.Split(separator);

            ushort byteOffset;
            // TryParse fails for byte values above 65535, so those offsets are rejected instead of
            // wrapping.
            if (!ushort.TryParse(numbers[0], out byteOffset))
            {
                return false;
            }

            // Shifting by 3 multiplies by 8, and the cast keeps only the low 16 bits. Byte offsets
            // of 8192 and above therefore wrap: 8192 << 3 = 65536, which becomes 0. Example:
            // "10.3" gives 10 << 3 = 80, then 80 | 3 = 83 bits.
            offsetInBits = (ushort)(byteOffset << 3); // = (byteOffset * 8)

            // Is there a bit offset?
            if (numbers.Length == 2)
            {
                ushort bitOffset;
                if (!ushort.TryParse(numbers[1], out bitOffset))
                {
                    return false;
                }

                // OR works the same as adding here because the low three bits are zero after the
                // shift and bitOffset is at most 7.
                offsetInBits = (ushort)(offsetInBits | bitOffset);
            }

            return true; // = success
        }

        internal void AddNewRow()
        {
            /*
             * find the last row, used as start point for adding next row.
             * As each dummy object get the same objects as row data, only the last one must be checked
             */
            object orderAfterRowId = null;
            // The new dummy item is expected to be the last DataSource entry already. It is
            // inserted after the row of the item before it, or after TopRow when it is the only
            // item. With an empty DataSource nothing is inserted.
            if (DataSource.Count == 1)
            {
                orderAfterRowId = AreaDescription.TopRow; // inserted column is below caption row
            }
            else if (DataSource.Count > 1)
            {
                // If the previous item has no row, GetRealRowIdentifier may return null; then the
                // null check below skips the insert.
                orderAfterRowId = GetRealRowIdentifier(DataSource[DataSource.Count - 2]);
            }

            if (orderAfterRowId != null)
            {
                object newRowIdent = DataSource[DataSource.Count - 1];
                IAreaData areaData = this.InsertRow(orderAfterRowId, true, newRowIdent, null);
                // Uses the row identifier that InsertRow created to get that row's cell
                // association list.
                ArrayList assocList = (ArrayList)this.RowCellAssoc[((object[])areaData.ContainedArea.RowIdentifiers)[0]];
                // The additionally added Element will not be add to the CellArea, because the grid is a drag (Add by paste) grid
                // Due to this the Element must explicity added to the rows data.
                assocList.Add(areaData); // Not neccessary but good style: add the current inserted area indicator
            }
        }

        /// <summary>
        /// Refreshes the data source.
        /// </summary>
        internal void RefreshDataSource()
        {
            if (this.m_TransferModuleRelationContainer != null)
            {
                // Clearing first keeps RefreshRelations from adding relations on top of the stale
                // ones. The view is not redrawn here; callers have to call UpdateView.
                this.m_TransferModuleRelationContainer.Container.Clear();
                this.m_TransferModuleRelationContainer.RefreshRelations();
            }
        }

        /// <summary>
        /// Inserts one row into the table.
        /// </summary>
        /// <param name="startingRowIdent">This row is unaffected.</param>
        /// <param name="directionFlag">true --> start inserting after the given row.
        /// startingRowIdent = 1
        /// row1
        /// {row2}
        /// {row3}
        /// another AreaData: AreaDescription.BottomRow,
        /// false --> start inserting before the given row.
        /// row2
        /// {row3}
        /// row4
        /// startingRowIdent = 4
        /// another AreaData:  startingRowIdent</param>
        /// <param name="newRowIdent">Identifier for the row that has to be inserted.</param>
        /// <param name="unaffectedColumns">List of influenced columns in the rows neighbourship.</param>
        /// <returns>Instance of Siemens.Automation.UI.Controls.Grid.AreaData.  is null if the editing should be undone.</returns>
        /// <exception cref="System.ArgumentNullException">newRowIdent</exception>
        public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, IList unaffectedColumns)
        {
            // Rows are always backed by a TransferModuleRelationWrapper; any other non-null type
            // makes the cast below throw InvalidCastException.
            if (newRowIdent == null)
            {
                throw new ArgumentNullException(nameof(newRowIdent));
            }

            TransferModuleRelationWrapper newRowData = (TransferModuleRelationWrapper)newRowIdent;

            TransferModuleGridItem row = new TransferModuleGridItem(newRowData);
            // The row header shows the 1-based position in DataSource, or "-1" if the item is not
            // in the list.
            RowHeaderObject row_header = new RowHeaderObject(this.GetIndexOfItem(newRowData).ToString());

            IAreaData what = base.InsertRow(startingRowIdent, directionFlag, row, null);

            IList lst = (ArrayList)RowCellAssoc[row];
            IConfigObject parentObject = newRowData.TransferModule?.ConfigObject;
            ItemHashtable ioTypeList = new ItemHashtable();
            // Dummy rows (the blank row for adding entries) get an empty IO type list and skip the
            // related-module lookup.
            if (!newRowData.IsDummy)
            {
                // we have a normal row to insert
                IConfigObject m_RelatedModuleConfigObject = parentObject.ConfigObject.HwcnBasicsFacade.GetConfigObject(newRowData.RelatedModule as Siemens.Automation.ObjectFrame.ICoreObject);
                List<IoType> ioTypes;
                // The related module is resolved through the transfer module's facade; a null
                // RelatedModule leads to a null config object and this call would throw.
                newRowData.GetPossibleIoTypesForRelationModule(m_RelatedModuleConfigObject.ConfigObject, out ioTypes);
                foreach (IoType ioType in ioTypes)
                {
                    ioTypeList.Add(ioType, TransferModuleGridItem.IoTypeStrings[ioType]);
                }

                // Guarantees the IO type dropdown is never empty by falling back to the
                // NoFurtherDevice entry.
                if (ioTypeList.Count == 0)
                {
                    ioTypeList.Add(IoType.NoFurtherDevice, TransferModuleGridItem.IoTypeStrings[IoType.NoFurtherDevice]);
                }
            }

            lst.Add(row); //Add the row to the list
            lst.Add(row_header);
            // The IO type choices are registered per row under the translated IO type heading, so
            // that heading string must match the column caption.
            this.AddItemHash(HeadingTransferModuleIOType.ToString(), row, ioTypeList); //Add the translation

            return what;
        }

        /// <summary>
        /// A Template Method which calls ViewData's Dispose(bool)
        /// method to free reference
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The delegate is rebuilt for -=, which works because delegate equality compares the
            // target and the method.
            if (m_EventHandlersRegistered)
            {
                if (this.Grid != null && this.Grid.Body != null)
                {
                    this.Grid.Body.EndEdit -= new EditEventHandler(Body_EndEdit);
                }
                m_EventHandlersRegistered = false;

                // Unregistering from the router stops a disposed view from receiving Delete
                // commands.
                this.UnregisterTransferModuleRelationCommandTarget();
            }

            base.Dispose(disposing);

            // Cleared only after base disposal, in case the base still reads the data source while
            // it is disposing.
            this.m_TransferModuleRelationContainer = null;
        }

        #region  Customized AddCen Property

        /// <summary>
        /// Supports using of customized property cells.
        /// </summary>
        /// <param name="refferedObject"></param>
        /// <param name="member"></param>
        /// <returns></returns>
        public override ObjectAttribute ObjectAttributeFactory(object refferedObject, string member)
        {
            var gridItem = refferedObject as TransferModuleGridItem;
            // Only real rows in the remote module column get the custom adapter with a type
            // editor; dummy rows and other columns use the default cell.
            if ((gridItem != null) &&
                (member == TransferModuleViewData.RemoteModuleColumnName) &&
                !gridItem.IsDummy)
            {
                var oa = new ObjectAttribute(refferedObject, member);
                var pa = new TransferModuleRelatedModulePropertyAdapter(gridItem.TransferModuleRelation, this.m_InterfaceSubmodule);

                oa.PropertyAdapter = pa;
                // Any change to the related module rebuilds the whole grid body so that dependent
                // cells, such as IO types, refresh. The lambda holds this view through the
                // adapter.
                pa.PropertyChanged += (sender, args) => { Grid.Body.Rebuild(); };

                return oa;
            }
            else
            {
                return base.ObjectAttributeFactory(refferedObject, member);
            }
        }
        #endregion

        #region  Customized Change_Check Property

        /// <summary>
        /// Occurs after each editing.
        /// Executes once after the EndEdit event,and validates the input data
        /// @warning  "Conventional Init" Another key to release the focus may result in a wrong input alignment.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Body_EndEdit(object sender, EditEventArgs e)
        {
            TransferModuleGridItem oGridItem = e.RowIdentifiers as TransferModuleGridItem; //retrieve the edit EditEventArgs.RowIdentifier for change data
            Grid gd = sender as Grid;

            if (gd != null && gd.CellEditorControl != null && oGridItem != null)
            {
                TransferModuleRelationWrapper oTransferModuleRelationWrapper = oGridItem.TransferModuleRelation; //retrieve the row data for data check compare

                ushort numberText;
                // Every edited cell's text is parsed as an offset. Columns that are not offsets
                // override the result further down.
                bool validated = ParseStringifiedOffsetToBits(gd.CellEditorControl.Text, out numberText);

                int maxValue = 0;

                // CHECK TARGET OFFSET
                if (e.ColumnIdentifier.Equals(TransferModuleGridItem.Heading_TransferModule_TargetOffset))
                {
                    // The target range is the transfer module's length in bytes times 8, compared
                    // against a bit offset. Example: length 4 gives maxValue 32, so bits 0 to 31
                    // are valid.
                    maxValue = TransferModuleHelperFunctions.GetTransferModuleLength(m_TransferModuleRelationContainer.ConfigObject) * 8;
                    // A length of 0 falls back to the device length taken from IDeviceUtility.
                    if (maxValue == 0)
                    {
                        AttributeAccessCode accessCode = new AttributeAccessCode();
                        // The value read here is discarded; only the AttributeAccessCode is
                        // filled.
                        m_TransferModuleRelationContainer.ConfigObject.LinkAccess.ParentObject.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice", accessCode, false);
                        IConfigObject topDevice = m_TransferModuleRelationContainer.ConfigObject?.ConfigObject;
                        if (topDevice != null)
                        {
                            maxValue = IDeviceUtility.GetLength(topDevice.ConfigObject) * 8;
                        }
                    }
                }

                // CHECK SOURCE OFFSET AND END
                if (e.ColumnIdentifier.Equals(TransferModuleGridItem.Heading_TransferModule_SourceOffset) || e.ColumnIdentifier.Equals(TransferModuleGridItem.Heading_TransferModule_SourceEnd))
                {
                    int sourceModuleLength;
                    // A non-short-circuit & is used, so the out values are always fetched and a
                    // failed lookup still forces the cell to invalid.
                    validated = validated & oTransferModuleRelationWrapper.GetRelevantDataFromIoModule(out maxValue, out sourceModuleLength);

                    if (e.ColumnIdentifier.Equals(TransferModuleGridItem.Heading_TransferModule_SourceEnd))
                    {
                        // The end column is turned into a length, end − start + 1. Example: offset
                        // 8 and end 15 give length 8. If end is before the offset, the ushort
                        // result wraps to a large value and fails the range check below.
                        numberText = (ushort)(numberText - oTransferModuleRelationWrapper.SourceOffset + 1);
                    }
                }

                // CHECK SOURCE IO END
                if (e.ColumnIdentifier.Equals(TransferModuleGridItem.Heading_TransferModule_SourceEnd))
                {
                    // For the end column the computed length may equal the maximum; for offsets
                    // the value must be strictly less than it.
                    validated = validated & (numberText <= maxValue); // if last included address is equal or less then length
                }
                else
                {
                    validated = validated & (numberText < maxValue); // if offset is less then length
                }

                // IF WE CHANGE THE REMOTE MODULE OR THE IO-TYPE
                if (e.ColumnIdentifier.Equals(TransferModuleGridItem.Heading_TransferModule_RemoteModule) || e.ColumnIdentifier.Equals(TransferModuleGridItem.Heading_TransferModule_IOType))
                {
                    // Selection columns are not numeric, so whatever the parse and range checks
                    // said is overridden here.
                    validated = true;
                }

                // Is editbox content not-validated ?
                gd.CellEditorControl.Text = validated ? numberText.ToString() : InvalidValue;

                // The error info is filled in but never passed anywhere, so it has no effect on
                // the grid.
                IErrorInfo errorInfo = new TransferModuleRelationErrorInfo();//Create the ErrorInfo

                if (!validated)
                {
                    errorInfo.ErrorState = ErrorState.IndividualError;
                    errorInfo.ErrorDescription = "Is wrong";
                }
            }
        }

        #endregion

        /// <summary>
        /// Registers the command target that handles the delete command of the grid.
        /// </summary>
        /// <exception cref="InvalidOperationException">if the command router can't be created</exception>
        private void RegisterTransferModuleRelationCommandTarget()
        {
            // The router is loaded lazily through the config object's facade. If the facade is not
            // an IDlc, the router stays null and registration throws below.
            if (this.m_TransferModuleCommandRouter == null)
            {
                IDlc dlc = this.m_ConfigObject.ConfigObject.HwcnBasicsFacade as IDlc;
                if (dlc != null)
                {
                    this.m_TransferModuleCommandRouter = dlc.WorkingContext.DlcManager.Load(c_CommandRouter) as ICommandRouter;
                }
            }

            // The target is created once, so repeated registrations do not subscribe the delete
            // handler twice.
            if (this.m_TransferModuleCommandTarget == null)
            {
                this.m_TransferModuleCommandTarget = new TransferModuleRelationCommandTarget(this.Grid);
                this.m_TransferModuleCommandTarget.OnDeleteRequested += this.OnTransferModuleRelationDeleteRequested;
            }

            string[] commandIds = new string[] { m_DeleteCommand };
            if (this.m_TransferModuleCommandRouter == null)
            {
                throw new InvalidOperationException("TransferModuleViewData::RegisterTransferModuleRelationCommandTarget - can't create Command Router");
            }

            // Registered at Control level with only the delete command id, so the target sees just
            // Application.Delete.
            this.m_TransferModuleCommandRouter.RegisterCommandTarget(CommandRoutingLevel.Control, this.m_TransferModuleCommandTarget, commandIds);
        }

        /// <summary>
        /// Unregisters the command target that handles the delete command of the grid.
        /// </summary>
        private void UnregisterTransferModuleRelationCommandTarget()
        {
            // Both fields are reset so that a later RegisterEventHandlers call builds fresh
            // instances.
            if (this.m_TransferModuleCommandRouter != null && this.m_TransferModuleCommandTarget != null)
            {
                this.m_TransferModuleCommandTarget.OnDeleteRequested -= this.OnTransferModuleRelationDeleteRequested;
                this.m_TransferModuleCommandRouter.UnregisterCommandTarget(this.m_TransferModuleCommandTarget);
                this.m_TransferModuleCommandTarget = null;
                this.m_TransferModuleCommandRouter = null;
            }
        }

        /// <summary>
        /// Deletes the selected transfer module relations.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event arguments.</param>
        private IList<TransferModuleGridItem> GetSelection()
        {
            // Rows selected in the grid's body, each once and in the order selected; all rows where
            // all are selected; none without a grid.
            var items = new List<TransferModuleGridItem>();
            if (this.Grid == null || this.Grid.Body == null)
            {
                return items;
            }
            foreach (AreaDescription area in this.Grid.Body.SelectionManager.Selection.SelectionAreaList)
            {
                IEnumerable rows = area.RowIdentifiers == AreaDescription.AllRows ? (IEnumerable)RowIdentOrder : area.RowIdentifiers;
                foreach (object row in rows)
                {
                    if (row is TransferModuleGridItem item && !items.Contains(item))
                    {
                        items.Add(item);
                    }
                }
            }
            return items;
        }

        private void OnTransferModuleRelationDeleteRequested(object sender, ConfigObjectEventArgs args)
        {
            IList<TransferModuleGridItem> selection = GetSelection();
            if (selection != null && selection.Count > 0 && this.DataSource != null)
            {
                foreach (TransferModuleGridItem gridItem in selection)
                {
                    // Dummy rows have no stored relation to delete, so they are skipped.
                    if (gridItem != null && !gridItem.IsDummy)
                    {
                        // The data object is deleted inside an undoable command. The list entry is
                        // then removed directly, so the grid matches before the view is rebuilt.
                        TransferModuleHelperFunctions.ExecuteCommand(this.TransferModuleRelationContainer.ConfigObject, "Hwcn.TransferModuleChangeProperty", gridItem.TransferModuleRelation, new TransferModuleCallback(DeleteTransferModuleRelation), "Undo_TransferModule_ChangeParam");
                        this.DataSource.Remove(gridItem.TransferModuleRelation);
                    }
                }

                // The rows are rebuilt from the reduced DataSource, which also renumbers the row
                // headers.
                this.UpdateView();
                this.Grid.Body.Rebuild();
            }
        }

        /// <summary>
        /// Deletes the data object of the given transfer module relation.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="argValue">The transfer module relation.</param>
        /// <returns>Always null.</returns>
        private object DeleteTransferModuleRelation(ICommand command, object argValue)
        {
            TransferModuleRelationWrapper relation = argValue as TransferModuleRelationWrapper;
            if (relation != null)
            {
                relation.DeleteDataObject();
            }

            return null;
        }

        /// <summary>
        /// Gets the one-based index of the item in the data source.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The one-based index, or -1 if the item is not found.</returns>
        private int GetIndexOfItem(TransferModuleRelationWrapper item)
        {
            // Numbering starts at 1 because the result is shown as the row header. The lookup
            // compares references, not value equality.
            int index = 1;
            foreach (TransferModuleRelationWrapper relation in this.DataSource)
            {
                if (ReferenceEquals(relation, item))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        #endregion

        /// <summary>
        /// Transfer module relation command target class definition.
        /// This class routes the command pressing (delete) on grid control to corresponding pn function action.
        /// </summary>
        private class TransferModuleRelationCommandTarget : ICommandTarget
        {
            Siemens.Automation.UI.Controls.Grid.Grid m_Grid;

            private Siemens.Welrator.HwConfiguration.Basics.Basics.ConfigObjectEventHandler m_OnDeleteRequested;
            internal Siemens.Welrator.HwConfiguration.Basics.Basics.ConfigObjectEventHandler OnDeleteRequested { get { return m_OnDeleteRequested; } set { m_OnDeleteRequested = value; } }

            public TransferModuleRelationCommandTarget(Siemens.Automation.UI.Controls.Grid.Grid grid)
            {
                m_Grid = grid;
            }


            public bool IsResponsible(ICommand command)
            {
                // The grid only claims the delete command while one of its controls has focus, so
                // Delete elsewhere is not captured.
                if (command == null || m_Grid.ActiveControl == null)
                {
                    return false;
                }

                if (command.CommandID == m_DeleteCommand)
                {
                    return true;
                }

                return false;
            }

            public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
            {
                // Always enabled; whether delete applies is decided by IsResponsible and by the
                // selection check in the handler.
                updateUI.Enabled = true;

                return true;
            }

            public CommandResult Execute(ICommand command)
            {
                if (m_OnDeleteRequested != null && command != null && command.CommandID == m_DeleteCommand)
                {
                    // Both arguments are null; the handler reads the grid selection instead of the
                    // event arguments.
                    m_OnDeleteRequested(null, null);
                }

                return new CommandResult(CommandReturnCodes.Ok);
            }

            public TargetUndoBehavior GetUndoBehavior(ICommand command)
            {
                // The target does not take part in undo; the delete handler runs its own undoable
                // command for each relation.
                return TargetUndoBehavior.NeverUndo;
            }

            public string CreateMacro(ICommand command)
            {
                return null;
            }

            public void GetDescription(ICommand command, out Automation.Basics.MultiLanguageString simpleDescription, out Automation.Basics.MultiLanguageString detailedDescription, out Automation.Basics.MultiLanguageString tooltipText)
            {
                if (command == null)
                {
                    //text must be set nevertheless
                    simpleDescription = "default";
                    detailedDescription = "default";
                    tooltipText = "default";
                }
                else if (command.CommandID == m_DeleteCommand)
                {
                    simpleDescription = m_DeleteCommand;
                    detailedDescription = m_DeleteCommand;
                    tooltipText = m_DeleteCommand;
                }
                else
                {
                    //text must be set nevertheless
                    simpleDescription = "default";
                    detailedDescription = "default";
                    tooltipText = "default";
                }
            }

        }

        #region --------------- Helpers ---------------

        /// <summary>
        /// This class provides an IErrorInfo and File according for Grid
        /// ErrorDescription which sets the ConfigData being set false if something is wrong in an certain edited cell.
        /// </summary>
        private class TransferModuleRelationErrorInfo : IErrorInfo
        {
            /// <summary>
            /// Gets or sets the error description.
            /// </summary>
            /// <value>The error description.</value>
            public String ErrorDescription { get; set; }
            /// <summary>
            /// Gets or sets the state of the error.
            /// </summary>
            /// <value>The state of the error.</value>
            public ErrorState ErrorState { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="TransferModuleViewData.TransferModuleRelationErrorInfo"/> class.
            /// </summary>
            public TransferModuleRelationErrorInfo() { }
        }


        /// <summary>
        /// Property adapter for the cell that selects the related module of a transfer module relation.
        /// </summary>
        private class TransferModuleRelatedModulePropertyAdapter : SimplePropertyAdapter
        {
            #region ------- Vars ------

            /// <summary>
            /// Translatable string.
            /// Is used to cache the string for better performances.
            /// </summary>
            internal static readonly MultiLanguageString HeadingTransferModuleRemoteModule = new MultiLanguageString("Heading_TransferModule_RemoteModule", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions));
            /// <summary>
            /// The transfer module wrapper.
            /// </summary>
            private ITransferModuleRelationWrapper m_Wrapper;
            /// <summary>
            /// The transfer module submodule.
            /// </summary>
            private IConfigObject m_InterfaceSubmodule;

            #endregion

            #region -------- Con/Des --------

            #region ------- Constructor ------

            /// <summary>
            /// Initializes a new instance of the <see cref="TransferModuleRelatedModulePropertyAdapter"/> class.
            /// </summary>
            /// <param name="wrapper">The wrapper.</param>
            /// <param name="interfaceSubmodule">The interface submodule.</param>
            /// <exception cref="ArgumentNullException">if wrapper or interfaceSubmodule is null</exception>
            internal TransferModuleRelatedModulePropertyAdapter(ITransferModuleRelationWrapper wrapper, IConfigObject interfaceSubmodule) : base(HeadingTransferModuleRemoteModule.ToString(), typeof(string))
            {
                this.m_Wrapper = wrapper ?? throw new ArgumentNullException("wrapper");
                this.m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule");
            }

            #endregion

            #endregion

            #region ------- Properties -------

            /// <summary>
            /// Gets or sets the property value.
            /// </summary>
            /// <value>The property value.</value>
            public override object PropertyValue
            {
                get
                {
                    // Returns the wrapper object itself rather than a string; the type editor and
                    // converter handle how it is shown.
                    return this.m_Wrapper as TransferModuleRelationWrapper;
                }

                set
                {
                    // Incoming values are ignored. Only a refresh is raised, which sets off the
                    // grid rebuild wired in ObjectAttributeFactory.
                    this.Refresh(PropertyChangedReason.EntireObject, true);
                }
            }

            /// <summary>
            /// Gets the type of the property.
            /// </summary>
            /// <value>The type of the property.</value>
            public override Type PropertyType
            {
                get
                {
                    return typeof(String);
                }
                set
                {
                    // The PropertyType can't be modified.
                }
            }

            /// <summary>
            /// Gets the type converter.
            /// </summary>
            /// <value>The type converter.</value>
            public override TypeConverter TypeConverter
            {
                get
                {
                    return new TransferModuleRelatedModulePropertyAdapter.TransferModuleTypeConverter();
                }

                set { }
            }

            /// <summary>
            /// Gets the name of the property.
            /// </summary>
            /// <value>The name of the property.</value>
            public override string PropertyName
            {
                get
                {
                    return HeadingTransferModuleRemoteModule.ToString();
                }

                set
                {
                    // Nothing to do.
                }
            }

            /// <summary>
            /// UITypeEditor that handles the selection of a module.
            /// </summary>
            public override object TypeEditor
            {
                get
                {
                    // A new type editor is built on every access, so the module list always
                    // reflects the current devices of the controller.
                    ITypeEditorFactory factory = GetTypeEditorFactory(this.m_InterfaceSubmodule.ConfigObject.HwcnBasicsFacade);
                    if (factory != null)
                    {
                        ITransferModuleSelectionTypeEditor typeEditor = factory.CreateTypeEditor(new EditorAttribute("Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.TypeEditors.TransferModule.TransferModuleSelectionTypeEditor", typeof(UITypeEditorBase))) as ITransferModuleSelectionTypeEditor;

                        if (typeEditor != null)
                        {
                            IConfigObjectCollection remoteModules = NavigationUtilities.GetDevicesOfController(this.m_InterfaceSubmodule.ConfigObject);
                            bool disconnectedDevicesSelectable = false;
                            IConfigObject transferModule = m_Wrapper.TransferModule?.ConfigObject;
                            if (transferModule != null)
                            {
                                // Modules that are not connected can be chosen only when the
                                // transfer module's IO type is Input.
                                if (TransferModuleHelperFunctions.GetTransferModuleIoType(transferModule) == (Int32)IoType.Input)
                                {
                                    disconnectedDevicesSelectable = true;
                                }
                            }

                            //always take the root collection as input, because the target device may not be inserted.
                            BrowsableCollection browsableCollection = new BrowsableCollection(BrowsableCollectionBehavior.All);
                            browsableCollection.Add(remoteModules, true);

                            typeEditor.SetRootCollection(browsableCollection, disconnectedDevicesSelectable);
                            typeEditor.Submodule = this.m_InterfaceSubmodule;

                            return typeEditor;
                        }
                    }

                    return null;
                }

                set
                {
                    base.TypeEditor = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="TransferModuleRelatedModulePropertyAdapter"/> is enabled.
            /// </summary>
            /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
            public override bool Enable
            {
                get
                {
                    return true;
                }

                set
                {
                    // Can not be set.
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="TransferModuleRelatedModulePropertyAdapter"/> is read only.
            /// </summary>
            /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
            public override bool ReadOnly
            {
                get
                {
                    return false;
                }

                set
                {
                    // Can not be set.
                }
            }

            #endregion

            #region ------- Methods -------

            #region ------- Helper Methods -------

            /// <summary>
            /// Gets the type editor factory.
            /// </summary>
            /// <param name="facade">The facade.</param>
            /// <returns>ITypeEditorFactory.</returns>
            private ITypeEditorFactory GetTypeEditorFactory(IHwcnBasicsFacade facade)
            {
                return ((IDlc)facade).WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.TypeEditors.TypeEditorFactory") as ITypeEditorFactory;
            }

            #endregion

            #endregion

            #region Converter
            /// <summary>
            /// Type Converter for the arguments of the transfer modules
            /// </summary>
            private class TransferModuleTypeConverter : TypeConverter
            {
                public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
                {
                    // The user has to pick from the offered values; free text is not accepted.
                    return true;
                }
            }
            #endregion
        }

        #endregion
    }
}
