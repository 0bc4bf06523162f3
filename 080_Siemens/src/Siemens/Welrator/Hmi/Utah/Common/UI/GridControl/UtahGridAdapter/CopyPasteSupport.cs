namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Resources;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Services;
    using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
    using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
    using UtahDependencies = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
    using Siemens.Welrator.Hmi.Utah.Framework;
    using Siemens.Welrator.Hmi.Utah.Framework.Resources;
    using Siemens.Welrator.Hmi.Utah.Project;
    using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
    using Siemens.Welrator.Hmi.Utah.Tag;
    using Siemens.Welrator.Hmi.Utah.Text;
    using ResourceManager = System.Resources.ResourceManager;

    /// <summary>
    /// Handles the Copy and Paste support for a grid. 
    /// </summary>
    [System.CLSCompliant(false)]
    public partial class CopyPasteSupport : IDisposable
    {
        #region Constants

        protected static readonly Guid constValueId = new Guid("6F98F0BD-3189-469d-8FD0-90331B3D6320");

        #endregion constants

        #region Member Data

        /// <summary>
        /// Determines if the ability to create new objects in the grid is disabled or not.
        /// </summary>
        protected bool disableObjectCreation;

        /// <summary>
        /// Determines if the ability to delete objects in the grid is disabled or not.
        /// </summary>
        protected bool disableObjectDeletion;

        /// <summary>
        /// Flag to disable creation of objects (e.g. in ObjectList)
        /// </summary>
        public bool DisableObjectCreation
        {
            get
            {
                return disableObjectCreation;
            }
            set
            {
                disableObjectCreation = value;
            }
        }

        /// <summary>
        /// Flag to disable deletion of objects (e.g. in ObjectList)
        /// </summary>
        public bool DisableObjectDeletion
        {
            get
            {
                return disableObjectDeletion;
            }
            set
            {
                disableObjectDeletion = value;
            }
        }

        /// <summary>
        /// Fires delayed CellData Events of the objectviewdata if delay is flagged in the viewdata.
        /// </summary>
        protected void FlushDelayedEvents()
        {
            if (Body != null)
            {
                HmiObjectViewData baseData = Body.GridData as HmiObjectViewData;
                if (baseData != null)
                {
                    baseData.FlushDelayedEvents();
                }
            }
        }

        /// <summary>
        /// Checks if the flags present in reproduction mode represent a positive reproduction scenario
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        protected static bool IsAllowed(ReproductionModes mode)
        {
            // All bits of Allowed must be set.
            return (mode & ReproductionModes.Allowed) == ReproductionModes.Allowed;
        }

        /// <summary>
        /// Determines which columns represent the objects within the grid.
        /// </summary>
        public IList ColumnsRepresentingObject
        {
            get { return columnsRepresentingObject; }
            set { columnsRepresentingObject = value; }
        }
        protected IList columnsRepresentingObject = new string[0];

        /// <summary>
        /// Parent object of the current grid
        /// </summary>
        protected HmiObjectHandle parent = HmiObjectHandle.Empty;

        private IHmiConstValue constValue;

        protected CommandArgs pastePostProcessingStore;

        protected object lastInsertedRowIdentifier;

        protected IHmiObjects systemManager;

        protected IHmiObjects manager;

        protected const int constValueMaxLength = 64;

        protected ITransactionHost transactionHost;

        protected IGrid body;

        protected IGrid rowHeader;

        protected IContext context;

        protected Selection targetSelection;

        protected IGrid targetGrid;

        protected ResourceManager myResourceManager;

        #endregion Member Data

        #region Constructor

        /// <summary>
        /// Creates a new CopyPasteSupport with body and rowHeader grid.
        /// </summary>
        /// <param name="body">body grid</param>
        /// <param name="rowHeader">rowheader grid</param>
        /// <param name="manager">hmiobject manager</param>
        /// <param name="context">service container</param>
        /// <param name="transactionHost">transaction support</param>
        /// <param name="parent">parent object for this grid support</param>
        public CopyPasteSupport(IGrid body, IGrid rowHeader, IHmiObjects manager, IContext context, 
            ITransactionHost transactionHost, HmiObjectHandle parent)
        {
            this.body = body;
            this.rowHeader = rowHeader;
            this.manager = manager;
            this.context = context;
            this.transactionHost = transactionHost;
            this.parent = parent;
            myResourceManager = new ResourceManager(typeof(CopyPasteSupport));
            if (manager != null)
            {
                // With a manager, the Name column stands for the row object, so copying it copies
                // the object itself.
                ColumnsRepresentingObject = new string[] { "Name" };
            }

            HookEvents();
        }

        #endregion Constructor

        /// <summary>
        /// Check if the parent of an HmiObject and a reference HmiObejct even on the same device
        /// </summary>
        /// <param name="refObject"></param>
        /// <returns>true if they are on the same device</returns>
        protected bool ParentDeviceCompare(HmiObjectHandle refObject)
        {
            bool compare = true;
            // Parent must resolve to an object, or device is null and the next line throws. A
            // refObject that cannot be resolved, or a missing device, counts as the same device.
            IHmiObject device = Parent.GetHmiObject(context);
            IHmiObject refObjectDevice = refObject.GetHmiObject(context);
            IHmiObject baseDevice = device.Device;
            if (refObjectDevice != null)
            {
                IHmiObject targetDevice = refObjectDevice.Device;
                if (baseDevice != null && targetDevice != null)
                {
                    compare = baseDevice == targetDevice;
                }
            }
            return compare;
        }

        #region Protected Properties

        public HmiObjectHandle Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Gets the body grid.
        /// </summary>
        protected IGrid Body
        {
            get
            {
                return body;
            }
        }

        /// <summary>
        /// Gets the row header grid.
        /// </summary>
        protected IGrid RowHeader
        {
            get
            {
                return rowHeader;
            }
        }

        /// <summary>
        /// Gets the formatter service.
        /// </summary>
        protected IFormatterService FormatterService
        {
            get
            {
                if (context != null)
                {
                    return context.GetService(typeof(IFormatterService)) as IFormatterService;
                }
                return null;
            }
        }

        /// <summary>
        /// Checks if the clipboard contains a valid HmiObject.
        /// </summary>
        protected bool HmiObjectOnClipboard
        {
            get
            {
                bool found = FormatterService != null;
                if (found)
                {
                    IDataObject dataObject = FormatterService.GetClipboardData();
                    found = dataObject != null;
                    if (found)
                    {
                        found = dataObject.GetDataPresent(UtahDataFormats.Formatter);
                    }
                }
                return found;
            }
        }

        #endregion Protected Properties

        #region Class Support

        /// <summary>
        /// Checks whether every cell of the body selection is read-only.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="areas"></param>
        /// <returns>a bool</returns>
        protected bool CheckBodyReadOnly(IGrid grid, Selection areas)
        {
            bool readOnly = false;
            // The selection counts as read-only only if every cell is. The loops stop at the first
            // writable cell. An empty selection keeps the initial false, so it counts as writable.
            foreach (AreaDescription area in areas) // search a writable cell in the whole selection.
            {
                foreach (object rowId in (object[])area.RowIdentifiers)
                {
                    foreach (string colId in area.ColumnIdentifiers)
                    {
                        AreaDescription cellArea = new AreaDescription(new string[] { colId }, new object[] { rowId });
                        if (rowId == AreaDescription.DefaultRow)
                        {
                            // A DefaultRow cell has no object yet, so it always counts as
                            // writable.
                            readOnly = false; // Row will be created on-the-fly and at this point don't have a hmiObject.
                        }
                        else
                        {
                            object referringObject = GetReferringObject(grid, cellArea);
                            if (referringObject != null)
                            {
                                // A cell is read-only if the object reports the property as
                                // read-only or the cell restriction is ReadOnly. A cell without a
                                // referring object keeps the previous cell's value.
                                readOnly = this.IsReadOnly(referringObject, colId) || (GetCellDescription(grid, cellArea).CellRestriction == CellDescription.CellRestrictions.ReadOnly);
                            }
                        }
                        if (!readOnly) // If somebody is writable exit loop and
                        {
                            break;        // don't examine rest
                        }
                    }
                    if (!readOnly)
                    {
                        break;
                    }
                }
                if (!readOnly)
                {
                    break;
                }
            }
            return readOnly;
        }

        /// <summary>
        /// Gets the selection area from the grid and join it with the default row area of the grid. 
        /// </summary>
        /// <param name="originalSelection"></param>
        /// <returns>PasteNode</returns>
        protected Selection JoinAreasAndDefaultArea(Selection originalSelection)
        {
            Selection area = originalSelection;
            if (originalSelection != null && originalSelection.DefaultRowSelection != null)
            {
                // A copy is made so that adding the default row does not change the caller's
                // selection.
                area = new Selection(originalSelection, true);
                if (originalSelection.Count == 1)
                {
                    // When the single area has the same columns as the default row, DefaultRow is
                    // added as one more row of that area. Otherwise it becomes a separate area.
                    // Example: Name rows [a,b] with a Name default row become Name
                    // [a,b,DefaultRow].
                    if (originalSelection.Last.ColumnIdentifiers.Equals(
                        originalSelection.DefaultRowSelection.ColumnIdentifiers))
                    {
                        ArrayList rowIdents = new ArrayList(area[0].RowIdentifiers);
                        rowIdents.Add(AreaDescription.DefaultRow);
                        area[0].RowIdentifiers = rowIdents.ToArray();
                    }
                    else
                    {
                        area.Add(originalSelection.DefaultRowSelection);
                    }
                }
                else
                {
                    area.Add(originalSelection.DefaultRowSelection);
                }
            }
            return area;
        }

        /// <summary>
        /// Method checks whether the dataObject contains a valid text format.
        /// </summary>
        /// <param name="dataObject">data container</param>
        /// <returns>Returns true if it is a valid text format, otherwise false.</returns>
        protected bool IsTextFormatPresent(IDataObject dataObject)
        {
            // Unicode text is preferred, but plain Text is also accepted. GetTextFormat uses the
            // same order.
            return dataObject.GetDataPresent(DataFormats.UnicodeText) || dataObject.GetDataPresent(DataFormats.Text);
        }

        /// <summary>
        /// Method returns a text format if present in the data object.
        /// </summary>
        /// <param name="dataObject">data container</param>
        /// <returns>Returns a string value for text format, if not available returns null.</returns>
        protected string GetTextFormat(IDataObject dataObject)
        {
            // Passing true allows conversion, so text stored in another text format can still be
            // read.
            string text = dataObject.GetData(DataFormats.UnicodeText, true) as string;
            if (text == null)
            {
                text = dataObject.GetData(DataFormats.Text, true) as string;
            }
            return text;
        }

        /// <summary>
        /// A class to hold an area in table style layout to support row and column oriented characteristic.
        /// One row contains a maximum of area.ColumnIdentifiers.Length Entries
        /// The number of rows is determined by the number of row identifiers for accessing 
        ///   members of the internal data array.
        /// The table is then repeated in row and column direction if something that doesn't fits is inserted.
        /// </summary>
        [Serializable]
        [UtahSerializable]
        public class GridAreaFormat : ISerializable, IUtahSerializable
        {
            /// <summary> Two dimensional data array. Member is public because of serialization through
            /// surrogate.</summary>
            public IDataObject[,] dataMatrix;
            /// <summary>
            /// This cursor holds only the last GetCellData request and is not serialized. A
            /// deserialized instance starts at (0,0).
            /// </summary>
            [NonSerialized]
            [XmlIgnore]
            protected int rowIndex;
            [NonSerialized]
            [XmlIgnore]
            protected int colIndex;
            #region Constructors

            /// <summary>
            /// Constructor for a grid format object.
            /// </summary>
            /// <param name="area"></param>
            public GridAreaFormat(AreaDescription area)
            {
                // The matrix is indexed [column, row] and is sized exactly to the source area.
                // GetCellData wraps indices modulo these lengths.
                dataMatrix = new IDataObject[area.ColumnIdentifiers.Length, area.RowIdentifiers.Length];
            }

            /// <summary>
            /// Constructor for a grid format object when de-serializing a dataobject.
            /// </summary>
            /// <param name="dataObject"></param>
            public GridAreaFormat(IDataObject dataObject)
            {
                // This reads the instance stored under the type's full name by WriteToDataObject.
                // If that format is missing, gridFormat is null and the next line throws, so
                // callers check GetDataPresent first.
                GridAreaFormat gridFormat = dataObject.GetData(GetType().FullName) as GridAreaFormat;
                this.dataMatrix = gridFormat.dataMatrix;
            }
            #endregion Constructors

            /// <summary>
            /// An indexing operator for array like access to the internal matrix
            /// </summary>
            public IDataObject this[int colIdx, int rowIdx]
            {
                get
                {
                    return dataMatrix[colIdx, rowIdx];
                }
                set
                {
                    dataMatrix[colIdx, rowIdx] = value;
                }
            }

            /// <summary>
            /// Stores the content of an GridAreaFormat in a DataObject.
            /// </summary>
            /// <param name="dataObject"></param>
            public void WriteToDataObject(IDataObject dataObject)
            {
                if (dataObject != null)
                {
                    // The key is the type's full name; every reader uses the same key, so renaming
                    // or moving the class changes the clipboard format.
                    dataObject.SetData(this.GetType().FullName, true, this);
                }
            }

            /// <summary>
            /// Gets the dataobject for a specified cell.
            /// </summary>
            /// <param name="colIndex"></param>
            /// <param name="rowIndex"></param>
            /// <returns></returns>
            public IDataObject GetCellData(int colIndex, int rowIndex)
            {
                // The requested indices are kept so that CellData can return the same cell later
                // without being given coordinates. CanPasteGridFormatInBodyCell relies on this, so
                // GetCellData must be called first.
                this.colIndex = colIndex;
                this.rowIndex = rowIndex;
                // The modulo makes the copied block repeat across a larger target. Example: a 2x3
                // block pasted into a 5x4 area reads cell (4,3) from (4 % 2, 3 % 3) = (0,0). A
                // matrix with a zero dimension throws DivideByZeroException here.
                return dataMatrix[colIndex % dataMatrix.GetLength(0), rowIndex % dataMatrix.GetLength(1)];
            }

            /// <summary>
            /// Gets the dataobject for the cell last requested by GetCellData.
            /// </summary>
            public IDataObject CellData
            {
                get
                {
                    // This uses the same wrap-around as GetCellData, on the indices stored by the
                    // last GetCellData call. Before any such call both indices are 0.
                    return dataMatrix[colIndex % dataMatrix.GetLength(0), rowIndex % dataMatrix.GetLength(1)];
                }
            }

            #region ISerializable Members

            public GridAreaFormat(SerializationInfo info, StreamingContext context)
            {
                // The matrix is wrapped in a dictionary that UtahBinaryFormatter serializes to one
                // byte array. The key names here must match those written in GetObjectData.
                Dictionary<string, object> utahSerializedDictionary = UtahBinaryFormatter.Deserialize<Dictionary<string, object>>((byte[])info.GetValue("utahSerializedDictionary", typeof(byte[])));
                dataMatrix = (IDataObject[,])utahSerializedDictionary["dataMatrix"];
            }

            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                var utahSerializedDictionary = new Dictionary<string, object>(1)
                { { "dataMatrix", dataMatrix }};
                info.AddValue("utahSerializedDictionary", UtahBinaryFormatter.Serialize(utahSerializedDictionary), typeof(byte[]));
            }

            #endregion

            private GridAreaFormat(UtahSerializationInfo info)
            {
                dataMatrix = info.GetValue<IDataObject[,]>("dataMatrix");
            }

            void IUtahSerializable.GetObjectData(UtahSerializationInfo info)
            {
                info.AddValue("dataMatrix", this.dataMatrix);
            }
        }

        /// <summary>
        /// Checks if the given selection is ready to become a grid area format for gridFormatPasting.
        /// </summary>
        /// <remarks>The GetGridAreaFormat will write HmiObjects and System.Type objects to the data object.</remarks>
        /// <param name="grid">Current grid</param>
        /// <param name="area">Area to be formatted</param>
        /// <param name="args"></param>
        protected GridAreaFormat GetGridAreaFormat(IGrid grid, AreaDescription area, CommandArgs args)
        {
            GridAreaFormat gridFormat = new GridAreaFormat(area);
            int row = 0;
            foreach (object rowId in area.RowIdentifiers)
            {
                int col = 0;
                foreach (string colId in area.ColumnIdentifiers)
                {
                    // Edit.Copy is the default. A caller's command ID such as Edit.Cut is passed
                    // on, because CreateDataObjectForCell behaves differently for a cut.
                    string commandId = "Edit.Copy";
                    if (args != null && args.CommandID != null && args.CommandID != String.Empty)
                    {
                        commandId = args.CommandID;
                    }
                    Siemens.Welrator.Hmi.Utah.Framework.CommandArgs localArgs =
                        new Siemens.Welrator.Hmi.Utah.Framework.CommandArgs(commandId, new object[] { FormatterService.CreateDataObject() });
                    AreaDescription cellArea = new AreaDescription(new string[] { colId }, new object[] { rowId });
                    DoEditCellCopy(cellArea, localArgs);
                    // DoEditCellCopy writes its result back into Arguments[0] when a data object
                    // was passed in. That slot is read here rather than the clipboard.
                    DataObject cellArgsData = ((object[])localArgs.Arguments)[0] as DataObject;
                    gridFormat[col++, row] = cellArgsData;
                }
                row++;
            }
            return gridFormat;
        }

        /// <summary>
        /// This method pastes a GridFormat object in a specified area.
        /// </summary>
        /// <param name="grid">grid where paste should be executed</param>
        /// <param name="gridFormat">formatobject containing matrix of data</param>
        /// <param name="area">targetarea where we want to paste the data</param>
        protected void PasteGridAreaFormat(IGrid grid, GridAreaFormat gridFormat, AreaDescription area)
        {
            if (area != null)
            {
                int rowFormatIndex = 0;
                // All cells go into one transaction, so a grid-format paste is undone in a single
                // step.
                using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
                {
                    foreach (object rowId in area.RowIdentifiers)
                    {
                        // The default row is resolved once per source row, before the column loop.
                        // All columns of that row then write into the same new row.
                        object localRowId = CheckForDefaultRowForPaste(rowId);
                        int colFormatIndex = 0;
                        foreach (string colId in area.ColumnIdentifiers)
                        {
                            // The indices restart at 0 for each destination area, and GetCellData
                            // wraps them. A smaller copied block therefore tiles over the target.
                            IDataObject dataObject = gridFormat.GetCellData(colFormatIndex, rowFormatIndex);
                            // DoEditPaste overwrites targetSelection and targetGrid, so they are
                            // saved and restored around each cell. The outer operation then still
                            // sees its own selection.
                            Selection oldSelection = this.targetSelection;
                            IGrid oldGrid = this.targetGrid;
                            try
                            {
                                Selection localSelection = new Selection(new AreaDescription(new string[] { colId }, new object[] { localRowId }));
                                // Each cell is pasted as an ordinary Edit.Paste of its own data
                                // object. The per-cell format (object, property or text) is then
                                // chosen again by CanPaste.
                                CommandArgs localArgs = new CommandArgs("Edit.Paste", new object[] { dataObject });
                                this.DoEditPaste(null, grid, localSelection, localArgs);
                            }
                            finally
                            {
                                this.targetSelection = oldSelection;
                                this.targetGrid = oldGrid;
                            }
                            colFormatIndex++;
                        }
                        rowFormatIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Support Method for grid format paste to check if pasting in a single cell is allowed
        /// or not. The reason to have this method, is that this scenario is indistinguishible 
        /// from the general grid format paste.
        /// </summary>
        /// <remarks>The paste scenario here is to paste from somewhere some grid data in a new
        /// row in the body grid of an unknown table. Since we won't know the readOnlyness of 
        /// the corresponding object we assume it is pasteable. This method is the overridable
        /// one.<br>
        /// The column identifier param is not presently used.</br></remarks>
        /// <returns>true if the whole clipboard can be pasted into this cell, false if not</returns>
        /// <seealso cref="AlarmLogCopyPasteSupport.CanPasteGridFormatInBodyDefaultInputRowCell"/>
        /// <param name="grid"></param>
        /// <param name="columnIdent"></param>
        /// <param name="gridFormat"></param>
        /// <param name="args"></param>
        protected virtual bool CanPasteGridFormatInBodyDefaultInputRowCell(IGrid grid, String columnIdent,
            GridAreaFormat gridFormat,
            CommandArgs args)
        {
            // The default input row is checked like any other body cell, with DefaultRow as its
            // row identifier.
            return CanPasteGridFormatInBodyCell(grid, columnIdent, AreaDescription.DefaultRow, gridFormat, args);
        }

        /// <summary>
        /// Checks if a data object can be pasted into a single cell in a body.
        /// </summary>
        /// <param name="grid">grid of body cell</param>
        /// <param name="columnIdent">column identifier</param>
        /// <param name="rowIdent">row identifier</param>
        /// <param name="gridFormat">the format object to be pasted in this cell</param>
        /// <param name="args"></param>
        /// <returns>true if the cell allows insert of the specified dataobject, otherwise false.</returns>
        protected virtual bool CanPasteGridFormatInBodyCell(IGrid grid, String columnIdent, object rowIdent, GridAreaFormat gridFormat, CommandArgs args)
        {
            IDataObject dataObject = gridFormat.CellData;
            // The argument array is cloned so that putting this cell's data object in slot 0 does
            // not change the caller's args.
            object[] argumentsLocal = ((object[])args.Arguments).Clone() as object[];
            argumentsLocal[0] = dataObject;
            CommandArgs localArgs = new CommandArgs(args.CommandID, args.CommandExt, args.Type2Load, args.ForceLoad, args.UpdateUI, args.StateIfNotHandled, args.StateIfNotAvailable, argumentsLocal);
            Selection localSelection = new Selection(new AreaDescription(new string[] { columnIdent }, new object[] { rowIdent }));
            bool allowed = false;
            Selection oldSelection = targetSelection;
            IGrid oldGrid = targetGrid;
            try
            {
                // CanPaste reads the stored fields through the Is...Area checks, so they are set
                // temporarily to this single cell and restored afterwards, even if an exception is
                // thrown.
                this.targetSelection = localSelection;
                this.targetGrid = grid;
                // This check recurses into CanPaste for one cell holding one matrix element. That
                // element is judged by the object, property and text rules.
                allowed = IsAllowed(this.CanPaste(grid, localSelection, localArgs));
            }
            finally
            {
                this.targetSelection = oldSelection;
                this.targetGrid = oldGrid;
            }
            return allowed;
        }

        /// <summary>
        /// Checks whether a paste operation in a body grid containing grid format data is possible.
        /// </summary>
        /// <param name="grid">Body</param>
        /// <param name="targetSelection">target selection (grid coordinates) for paste</param>
        /// <param name="args">command arguments</param>
        /// <returns></returns>
        protected virtual bool CanPasteGridFormatInBody(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            // An all-read-only selection is rejected before any per-cell test runs.
            bool pasteable = !CheckBodyReadOnly(grid, targetSelection);
            GridAreaFormat format = new GridAreaFormat(((object[])args.Arguments)[0] as IDataObject);
            if (pasteable)
            {
                // Once past the read-only test, the result means "at least one cell accepts it",
                // not "all cells accept it".
                pasteable = false;
                foreach (AreaDescription area in targetSelection)
                {
                    int rowIndex = 0;
                    foreach (object rowId in (object[])area.RowIdentifiers)
                    {
                        int colIndex = 0;
                        foreach (string colId in area.ColumnIdentifiers)
                        {
                            // The element fetched here is not used directly. The call positions
                            // the GetCellData cursor that CellData reads inside the per-cell
                            // check.
                            IDataObject dataObject = format.GetCellData(colIndex, rowIndex);
                            if (rowId == AreaDescription.DefaultRow)
                            {
                                pasteable |= CanPasteGridFormatInBodyDefaultInputRowCell(grid, colId, format, args);
                            }
                            else
                            {
                                pasteable |= CanPasteGridFormatInBodyCell(grid, colId, rowId, format, args);
                            }
                            if (pasteable)
                            {
                                break;
                            }
                            colIndex++;
                        }
                        if (pasteable)
                        {
                            break;
                        }
                        rowIndex++;
                    }
                    if (pasteable)
                    {
                        break;
                    }
                }
            }
            return pasteable;
        }

        /// <summary>
        /// Support method for grid format paste to check if pasting in a single cell is allowed
        /// or not. The reason to have this method, is that this scenario is indistinguishible 
        /// from the general grid format paste.
        /// </summary>
        /// <remarks>The paste scenario here is to paste from somewhere some grid data in a new
        /// row in the row header grid of an unknown table. Since we won't know the readOnlyness of 
        /// the corresponding object we assume it is pasteable. This method is the overridable
        /// one.<br>
        /// The column identifier param is not presently used.</br></remarks>
        /// <returns>true if the whole clipboard can be pasted into this cell, false if not</returns>
        /// <seealso cref="AlarmLogCopyPasteSupport.CanPasteGridFormatInBodyDefaultInputRowCell"/>
        /// <param name="grid"></param>
        /// <param name="columnIdent"></param>
        /// <param name="gridFormat"></param>
        /// <param name="args"></param>
        protected virtual bool CanPasteGridFormatInRowHeaderDefaultInputRowCell(IGrid grid, String columnIdent,
            GridAreaFormat gridFormat,
            CommandArgs args)
        {
            return false;
        }

        /// <summary>
        /// Checks if a data object can be pasted into a single cell in a row header.
        /// </summary>
        /// <param name="grid">grid of row header cell</param>
        /// <param name="columnIdent">column identifier</param>
        /// <param name="rowIdent">row identifier</param>
        /// <param name="gridFormat">the format object to be pasted in this cell</param>
        /// <param name="args"></param>
        /// <returns>true if the cell allows insert of the specified dataobject, otherwise false.</returns>
        protected virtual bool CanPasteGridFormatInRowHeaderCell(IGrid grid, String columnIdent, object rowIdent, GridAreaFormat gridFormat, CommandArgs args)
        {
            return false;
        }


        /// <summary>
        /// Checks whether a paste operation in a rowHeader grid containing grid format data is possible.
        /// </summary>
        /// <param name="grid">Body</param>
        /// <param name="targetSelection">target selection (grid coordinates) for paste</param>
        /// <param name="args">command arguments</param>
        /// <returns></returns>
        protected virtual bool CanPasteGridFormatInRowHeader(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            bool pasteable = false;
            // The row header refuses grid format by default, because both per-cell hooks return
            // false. Overrides enable it.
            GridAreaFormat format = new GridAreaFormat(((object[])args.Arguments)[0] as IDataObject);
            foreach (AreaDescription area in targetSelection)
            {
                int rowIndex = 0;
                foreach (object rowId in (object[])area.RowIdentifiers)
                {
                    int colIndex = 0;
                    foreach (string colId in area.ColumnIdentifiers)
                    {
                        IDataObject dataObject = format.GetCellData(colIndex, rowIndex);
                        if (rowId == AreaDescription.DefaultRow)
                        {
                            pasteable |= CanPasteGridFormatInRowHeaderDefaultInputRowCell(grid, colId, format, args);
                        }
                        else
                        {
                            pasteable |= CanPasteGridFormatInRowHeaderCell(grid, colId, rowId, format, args);
                        }
                        if (pasteable)
                        {
                            break;
                        }
                        colIndex++;
                    }
                    if (pasteable)
                    {
                        break;
                    }
                    rowIndex++;
                }
                if (pasteable)
                {
                    break;
                }
            }
            return pasteable;
        }

        /// <summary>
        /// Support method for serialized property pastes to check if the type is present in the
        /// data object.
        /// </summary>
        /// <remarks>If the clipboard contains some text, the corresponding object cannot
        /// be pasted in case of an editable typeconverter.
        /// This doesn't deal with if data object contains a text format.</remarks>
        /// <param name="dataObject"></param>
        /// <param name="pd"></param>
        /// <returns></returns>
        protected bool IsSerializedPropertyInDataObject(IDataObject dataObject, PropertyDescriptor pd)
        {
            bool serializedPropertyInDataObject = false;
            // The serialized value is stored under the property type's full name.
            // CreateDataObjectForCell and PasteCell use that same key.
            if (pd != null && dataObject != null && dataObject.GetDataPresent(pd.PropertyType.FullName, false))
            {
                // A string property is only treated as serialized when no text format is also
                // present, so plain text takes the text path instead.
                if (pd.PropertyType != typeof(string) || !IsTextFormatPresent(dataObject))
                {
                    serializedPropertyInDataObject = true;
                }
            }
            return serializedPropertyInDataObject;
        }

        /// <summary>
        /// Support Method for serialized property paste to check if pasting in a single cell is allowed
        /// or not. The reason to have this method, is that this scenario is indistinguishible 
        /// from the general grid format paste.
        /// </summary>
        /// <remarks>The paste scenario here is to paste from somewhere some grid data in a new
        /// row in the body grid of an unknown table. Since we won't know the readOnlyness of 
        /// the corresponding object we assume it is pasteable. This method is the overridable
        /// one.<br>
        /// The column identifier param is not presently used.</br></remarks>
        /// <param name="grid"></param>
        /// <param name="columnIdent"></param>
        /// <param name="args"></param>
        /// <returns>true if the whole clipboard can be pasted into this cell, false if not</returns>
        /// <seealso cref="AlarmLogCopyPasteSupport.CanPasteSerializedPropertyInBodyDefaultInputRowCell"/>
        protected virtual bool CanPasteSerializedPropertyInBodyDefaultInputRowCell(IGrid grid, String columnIdent, CommandArgs args)
        {
            bool allowed = false;
            if (PrototypeBody != null)
            {
                PropertyDescriptor propertyDesc = TypeDescriptor.GetProperties(PrototypeBody)[columnIdent];
                if (propertyDesc != null && (((object[])args.Arguments)[0]) is IDataObject)
                {
                    allowed = IsSerializedPropertyInDataObject((IDataObject)(((object[])args.Arguments)[0])
                        , propertyDesc);
                }
            }
            return allowed;
        }

        /// <summary>
        /// Checks if a serialized property can be pasted in a particular cell.
        /// </summary>
        /// <param name="grid">the grid of the cell</param>
        /// <param name="columnIdent">column containing the cell</param>
        /// <param name="rowIdent">row containing the cell</param>
        /// <returns>true if the cell allows insert of the serialized property, otherwise false.</returns>
        protected virtual bool CanPasteSerializedPropertyInBodyCell(IGrid grid, String columnIdent, object rowIdent, CommandArgs args)
        {
            bool allowed = false;
            AreaDescription cellArea = new AreaDescription(new string[] { columnIdent }, new object[] { rowIdent });
            PropertyDescriptor pd = GetPropertyDescriptor(grid, cellArea);
            if (pd != null && (((object[])args.Arguments)[0]) is IDataObject)
            {
                allowed = IsSerializedPropertyInDataObject((IDataObject)(((object[])args.Arguments)[0]), pd);
            }
            return allowed;
        }

        /// <summary>
        /// Checks whether a paste operation in a body grid containing serialized property data is possible.
        /// </summary>
        /// <param name="grid">Body</param>
        /// <param name="targetSelection">targetSelection (in grid coordinates) for paste</param>
        /// <param name="args">cmdArgs</param>
        /// <returns>true for possible property access, false for every inconsistence</returns>
        protected virtual bool CanPasteSerializedPropertyInBody(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            bool pasteable = !CheckBodyReadOnly(grid, targetSelection);
            if (pasteable)
            {
                pasteable = false;
                foreach (AreaDescription area in targetSelection)
                {
                    foreach (object rowId in (object[])area.RowIdentifiers)
                    {
                        foreach (string colId in area.ColumnIdentifiers)
                        {
                            if (rowId == AreaDescription.DefaultRow)
                            {
                                pasteable |= CanPasteSerializedPropertyInBodyDefaultInputRowCell(grid, colId, args);
                            }
                            else
                            {
                                pasteable |= CanPasteSerializedPropertyInBodyCell(grid, colId, rowId, args);
                            }
                            if (pasteable)
                            {
                                break;
                            }
                        }
                        if (pasteable)
                        {
                            break;
                        }
                    }
                    if (pasteable)
                    {
                        break;
                    }
                }
            }
            return pasteable;
        }

        /// <summary>
        /// Support Method to check if the hmiobject handle in the clipboard are really suitable for this attribute.
        /// </summary>
        /// <param name="hmiObject"></param>
        /// <param name="propertyName"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        protected bool ApplicableTypesMatch(IHmiObject hmiObject, String propertyName, HmiObjectHandle handle)
        {
            return ApplicableTypesSimplifier.IsApplicableType(hmiObject, propertyName, handle.HmiType.FullName);
        }

        /// <summary>
        /// The result is the primary handle followed by its alternates. Callers test these in this
        /// order, so the primary handle is matched first.
        /// </summary>
        protected static ArrayList AddHandleAndAlternates(ArrayList list, RootObjectInfo info)
        {
            if (list == null)
            {
                list = new ArrayList();
            }

            if (info != null)
            {
                list.Add(info.Handle);
                if (info.Alternates != null && info.Alternates.Count > 0)
                {
                    list.AddRange(info.Alternates);
                }
            }
            return list;
        }

        /// <summary>
        /// Check, whether a list handles contains a valid member for the given HmiObjectHandle attribute.
        /// </summary>
        /// <param name="merger"></param>
        /// <param name="pd"></param>
        /// <param name="refObject"></param>
        /// <returns></returns>
        protected bool MergerContainsAssignableHandle(IProjectMerger merger, PropertyDescriptor pd, object refObject)
        {
            bool result = false;
            if (merger != null && pd != null)
            {
                // Only a clipboard holding exactly one root object can be assigned to a handle
                // property. Two or more root objects give false.
                if (merger.GetRootObjectInfos().Count == 1)
                {
                    RootObjectInfo single = merger.GetRootObjectInfos()[0] as RootObjectInfo;
                    if (single != null)
                    {
                        foreach (HmiObjectHandle handle in AddHandleAndAlternates(null, single))
                        {
                            // Handles from another project cannot be resolved here, so only their
                            // types are compared. In the same project the value itself is
                            // validated.
                            if (merger.IsDifferentTargetProject())
                            {
                                result = this.ApplicableTypesMatch(refObject as IHmiObject, pd.Name, handle);
                            }
                            else
                            {
                                result = true;
                                // The value is validated when the handle cannot be resolved
                                // locally or its device matches this grid's parent device. A
                                // resolvable object on another device keeps result true without
                                // validation.
                                if (handle.GetHmiBaseObject(context) == null || ParentDeviceCompare(handle))
                                {
                                    result = IsValid(refObject, pd.Name, handle, ValidationScenario.Paste);
                                }
                            }
                            if (result)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks if utah objects can be pasted into a single cell which is a default input row.
        /// </summary>
        /// <param name="grid">grid of the cell</param>
        /// <param name="columnIdent">column identifier</param>
        /// <param name="args">command args</param>
        /// <param name="merger">Merger that holds the utah objects to be pasted</param>
        /// <returns>true if the cell allows insert of utah objects, otherwise false.</returns>
        protected virtual bool CanPasteUtahObjectsInBodyDefaultInputRowCell(IGrid grid, String columnIdent, CommandArgs args, IProjectMerger merger)
        {
            bool pasteable = false;
            if (PrototypeBody != null)
            {
                PropertyDescriptor propertyDesc = TypeDescriptor.GetProperties(PrototypeBody)[columnIdent];

                if (propertyDesc != null)
                {
                    if (propertyDesc.PropertyType == typeof(HmiObjectHandle))
                    {
                        if (merger == null)
                        {
                            merger = GetMerger(((object[])args.Arguments)[0] as IDataObject);
                        }
                        if (merger != null)
                        {
                            // Attention: Below line of code will cause created HmiObjects in the RowHeader selections
                            if (PrototypeBody is IHmiObject)
                            {
                                // Asking an IHmiObject prototype for CanPasteObjects may create
                                // objects, as the note above says.
                                CanPasteResults results = merger.CanPasteObjects(((IHmiObject)PrototypeBody).Handle, propertyDesc.Name, merger.GetRootObjectInfos());
                                pasteable = results == CanPasteResults.MultipleObjects
                                    || results == CanPasteResults.SingleObject;
                            }
                            else
                            {
                                pasteable = MergerContainsAssignableHandle(merger, propertyDesc, PrototypeBody);
                            }
                        }
                    }
                }
            }

            return pasteable;
        }

        /// <summary>
        /// Checks if utah objects can be pasted into a single cell.
        /// </summary>
        /// <param name="grid">grid of the cell</param>
        /// <param name="columnIdent">column identifier</param>
        /// <param name="rowIdent">row identifier</param>
        /// <param name="args">command args</param>
        /// <param name="merger">Merger that holds the objects to be pasted</param>
        /// <returns>true if the cell allows insert of utah objects, otherwise false.</returns>
        protected virtual bool CanPasteUtahObjectsInBodyCell(IGrid grid, String columnIdent, object rowIdent, CommandArgs args, IProjectMerger merger)
        {
            bool pasteable = false;
            AreaDescription cellArea = new AreaDescription(new String[] { columnIdent }, new object[] { rowIdent });
            object referringObject = GetReferringObject(grid, cellArea);
            PropertyDescriptor propertyDesc = GetPropertyDescriptor(grid, cellArea);

            if (propertyDesc != null && propertyDesc.PropertyType == typeof(HmiObjectHandle))
            {
                if (merger == null)
                {
                    merger = GetMerger(((object[])args.Arguments)[0] as IDataObject);
                }
                if (merger != null)
                {
                    if (referringObject is IHmiObject)
                    {
                        CanPasteResults results = merger.CanPasteObjects(((IHmiObject)referringObject).Handle, propertyDesc.Name, merger.GetRootObjectInfos());
                        pasteable = results == CanPasteResults.MultipleObjects
                            || results == CanPasteResults.SingleObject;
                    }
                    else
                    {
                        pasteable = MergerContainsAssignableHandle(merger, propertyDesc, referringObject);
                    }
                }
            }

            return pasteable;
        }

        /// <summary>
        /// Checks whether a paste operation in a body grid containing Utah objects is possible.
        /// </summary>
        /// <param name="grid">Body</param>
        /// <param name="targetSelection">target selection (in grid coordinates) for paste</param>
        /// <param name="args">command arguments</param>
        /// <returns></returns>
        protected virtual bool CanPasteUtahObjectsInBody(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            bool pasteable = !CheckBodyReadOnly(grid, targetSelection);
            if (pasteable)
            {
                pasteable = false;
                // The merger is built once and passed to every cell check, so the clipboard is not
                // read again for each cell.
                var merger = GetMerger(((object[])args.Arguments)[0] as IDataObject);
                foreach (AreaDescription area in targetSelection)
                {
                    foreach (object rowId in (object[])area.RowIdentifiers)
                    {
                        foreach (string colId in area.ColumnIdentifiers)
                        {
                            if (rowId == AreaDescription.DefaultRow)
                            {
                                pasteable |= CanPasteUtahObjectsInBodyDefaultInputRowCell(grid, colId, args, merger);
                            }
                            else
                            {
                                pasteable |= CanPasteUtahObjectsInBodyCell(grid, colId, rowId, args, merger);
                            }
                            if (pasteable)
                            {
                                break;
                            }
                        }
                        if (pasteable)
                        {
                            break;
                        }
                    }
                    if (pasteable)
                    {
                        break;
                    }
                }
            }
            return pasteable;
        }

        /// <summary>
        /// Checks if utah objects in the clipboard are pasteable in a single cell which is a default input row.
        /// </summary>
        /// <param name="grid">grid</param>
        /// <param name="columnIdent">column identifier</param>
        /// <param name="args">command arguments</param>
        /// <returns>true if utah objects are pasteable in this single input cell, otherwise false.</returns>
        protected virtual bool CanPasteUtahObjectsInRowHeaderDefaultInputRowCell(IGrid grid, String columnIdent, CommandArgs args)
        {
            // The default row passes a null row, which becomes a null prototype and skips the
            // object's own CanPaste test.
            return CanPasteUtahObjectsInRowHeaderCell(grid, columnIdent, null, args);
        }

        /// <summary>
        /// Checks if utah objects in the clipboard are pasteable in a single cell which is a default input row.
        /// </summary>
        /// <param name="grid">grid</param>
        /// <param name="columnIdent">column identifier</param>
        /// <param name="rowIdent">row identifier</param>
        /// <param name="args">command arguments</param>
        /// <returns>true if utah objects are pasteable in this single input cell, otherwise false.</returns>
        protected virtual bool CanPasteUtahObjectsInRowHeaderCell(IGrid grid, String columnIdent, object rowIdent, CommandArgs args)
        {
            bool pasteable = false;
            IHmiObjectCopySupport prototype = UtahDependencies.HmiObjectViewData.ConvertToIHmiObject(rowIdent, context) as IHmiObjectCopySupport;
            // A null prototype is allowed, as happens for the DefaultRow call with a null row
            // identifier. Only an existing object can refuse with CanPaste false.
            if (prototype == null || prototype.CanPaste)
            {
                // The merger is not null-checked before use.
                IProjectMerger merger = GetMerger(((object[])args.Arguments)[0] as IDataObject);
                // Every root object needs a handle or alternate of the type managed by this grid.
                // One root object without a match makes the result false. With no root objects the
                // result stays false.
                foreach (RootObjectInfo info in merger.GetRootObjectInfos())
                {
                    pasteable = false;
                    ArrayList handleAndAlternates = AddHandleAndAlternates(null, info);
                    foreach (HmiObjectHandle handle in handleAndAlternates)
                    {
                        // We are not interested with HmiDevices inside the clipboard
                        if (handle.HmiType == HmiTypeManaged)
                        {
                            pasteable = true;
                            break;
                        }
                    }
                    if (!pasteable)
                    {
                        break;
                    }
                }
            }
            return pasteable;
        }

        /// <summary>
        /// Checks whether a paste operation in a body grid containing Utah objects is possible.
        /// </summary>
        /// <param name="grid">Body</param>
        /// <param name="targetSelection">target selection (in grid coordinates) for paste</param>
        /// <param name="args">command arguments</param>
        /// <returns></returns>
        protected virtual bool CanPasteUtahObjectsInRowHeader(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            bool pasteable = false;
            // Creation of objects in the row header is blocked by DisableObjectCreation before any
            // cell is examined.
            if (!this.disableObjectCreation)
            {
                foreach (AreaDescription area in targetSelection)
                {
                    foreach (object rowId in (object[])area.RowIdentifiers)
                    {
                        foreach (string colId in area.ColumnIdentifiers)
                        {
                            if (rowId == AreaDescription.DefaultRow)
                            {
                                pasteable |= CanPasteUtahObjectsInRowHeaderDefaultInputRowCell(grid, colId, args);
                            }
                            else
                            {
                                pasteable |= CanPasteUtahObjectsInRowHeaderCell(grid, colId, rowId, args);
                            }
                            if (pasteable)
                            {
                                break;
                            }
                        }
                        if (pasteable)
                        {
                            break;
                        }
                    }
                    if (pasteable)
                    {
                        break;
                    }
                }
            }
            return pasteable;
        }

        /// <summary>
        /// returns the HmiObjectHandle of a ConstValue object. If no object exists, it is created.
        /// </summary>
        /// <param name="internalValue">The internal value of the new ConstValue.</param>
        /// <returns>The HmiObjectHandle of the ConstValue.</returns>
        private HmiObjectHandle HmiConstValueFromString(string internalValue)
        {
            // A single const value object with the fixed id constValueId is looked up, or created
            // once, and then reused for every text-to-const conversion.
            if (constValue == null && context != null)
            {
                IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
                if (managerHost != null)
                {
                    IHmiObjects objects = managerHost[TypeResolver.ConstValue];
                    if (objects != null)
                    {
                        IHmiObject constValueObject = objects.GetHmiObject(constValueId);
                        if (constValueObject != null)
                        {
                            constValue = constValueObject.BaseHmiObject as IHmiConstValue;
                        }
                        if (constValue == null)
                        {
                            HmiObjectHandle projectHandle = HmiObjectHandle.Empty;
                            if (context.Project != null)
                            {
                                projectHandle = context.Project.Handle;
                            }

                            // CopyOptions.GetId with constValueId forces the created object to
                            // take that fixed id, so later lookups find it.
                            constValue = objects.CreateHmiObject(projectHandle, null, null, CopyOptions.GetId, constValueId, null) as IHmiConstValue;
                        }
                    }
                }
            }

            HmiObjectHandle value = HmiObjectHandle.Empty;
            if (constValue != null)
            {
                // The shared object's value is overwritten on every call. The returned handle
                // points to that shared object, so it reflects the most recent text.
                constValue.InternalValue = internalValue;

                // while it is obviously a HmiObject we cannot call the Handle property
                // as this would call the interface member. This must not happen yet, because
                // we want to set the value of the propertyDescriptor and we don't want to set 
                // the same value in the ConstValue object where the text will be dumped to.
                value = ((IHmiObject)constValue).Handle;
            }
            return value;
        }

        /// <summary>
        /// Checks if the pasted string can be assigned to the given property of the referring object.
        /// </summary>
        /// <param name="pd">property descriptor of the target property</param>
        /// <param name="refObject">referring object</param>
        /// <param name="pasteText">text to be pasted</param>
        /// <returns>true if the text can be pasted into the property, otherwise false.</returns>
        protected bool CanPasteTextInProperty(PropertyDescriptor pd, object refObject, string pasteText)
        {
            bool pasteable = false;
            if (pd != null && pd.Converter != null && refObject != null && pasteText != null)
            {
                ITypeDescriptorContext typeDescriptorContext = new UITypeAdapter(null, context, refObject, pd.Name);
                // String properties are validated with the raw text.
                if (pd.PropertyType == typeof(string))
                {
                    pasteable = IsValid(refObject, pd.Name, pasteText);
                }
                else if (pd.PropertyType != typeof(HmiObjectHandle)
                    && !pd.Converter.CanConvertTo(typeDescriptorContext, typeof(HmiObjectHandle))
                    && pd.PropertyType != null && pd.PropertyType.IsValueType)
                {
                    if (pd.Converter.CanConvertFrom(typeDescriptorContext, typeof(string)))
                    {
                        try
                        {
                            object convertedValue = pd.Converter.ConvertFromString(typeDescriptorContext, pasteText);
                            pasteable = IsValid(refObject, pd.Name, convertedValue);
                        }
                        catch (OutOfMemoryException)
                        {
                            throw;
                        }
                        catch (StackOverflowException)
                        {
                            throw;
                        }
                        catch (Exception)
                        {
                            pasteable = false;
                        }
                    }
                }
                else
                {
                    // Reference types and handle properties are accepted unless a specific rule
                    // below rejects them.
                    pasteable = true;
                    if (pd.Attributes != null)
                    {
                        IList applicableTypes = ApplicableTypesSimplifier.GetApplicableTypes(refObject as IHmiObject, pd.Name);
                        // A property whose only applicable type is a const value takes text of at
                        // most constValueMaxLength (64) characters. Example: 65 characters are
                        // refused, 64 are validated.
                        if (applicableTypes != null && applicableTypes.Count == 1 && applicableTypes.Contains(TypeResolver.ConstValue))
                        {
                            if (pasteText.Length <= constValueMaxLength)
                            {
                                pasteable = IsValid(refObject, pd.Name, HmiConstValueFromString(pasteText));
                            }
                            else
                            {
                                pasteable = false;
                            }
                        }
                        else if (pd.PropertyType == typeof(HmiObjectHandle))
                        {
                            object value = pd.GetValue(refObject);
                            if (value is HmiObjectHandle)
                            {
                                HmiObjectHandle handle = (HmiObjectHandle)value;
                                if (handle.HmiType == TypeResolver.TextObject && context != null)
                                {
                                    IHmiText text = handle.GetHmiObject(context) as IHmiText;
                                    // A linked text object with a positive MaxLength refuses
                                    // longer text. A MaxLength of 0 means no limit.
                                    if (text != null && text.MaxLength > 0 && text.MaxLength < pasteText.Length)
                                    {
                                        pasteable = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return pasteable;
        }

        /// <summary>
        /// Checks if the pasted string can be converted into the target object in a cell which is a default input row.
        /// </summary>
        /// <param name="grid">grid of the cell</param>
        /// <param name="columnIdent">column</param>
        /// <param name="args">parameters for the action</param>
        /// <returns>true if a string without time can be converted into the target object, otherwise false.</returns>
        protected virtual bool CanPasteTextInBodyDefaultInputRowCell(IGrid grid, String columnIdent, CommandArgs args)
        {
            bool pasteable = false;
            if (PrototypeBody != null)
            {
                PropertyDescriptor propertyDesc = TypeDescriptor.GetProperties(PrototypeBody)[columnIdent];
                // Judged on the prototype of the managed type, because the default row has no
                // object yet.
                pasteable = CanPasteTextInProperty(propertyDesc, PrototypeBody, GetTextFormat(((object[])args.Arguments)[0] as IDataObject));
            }
            return pasteable;
        }

        /// <summary>
        /// Checks if the pasted string can be converted into the target object in a particular cell.
        /// </summary>
        /// <param name="grid">grid of the cell</param>
        /// <param name="columnIdent">column</param>
        /// <param name="rowIdent">row</param>
        /// <param name="args">parameters for the action</param>
        /// <returns>true if a string can be converted into the target object, otherwise false.</returns>
        protected virtual bool CanPasteTextInBodyCell(IGrid grid, String columnIdent, object rowIdent, CommandArgs args)
        {
            AreaDescription cellArea = new AreaDescription(new string[] { columnIdent }, new object[] { rowIdent });
            PropertyDescriptor propertyDesc = GetPropertyDescriptor(grid, cellArea);
            object referringObject = GetReferringObject(grid, cellArea);

            return CanPasteTextInProperty(propertyDesc, referringObject, GetTextFormat(((object[])args.Arguments)[0] as IDataObject));
        }

        /// <summary>
        /// Checks whether a paste operation in a body containing text is possible.
        /// </summary>
        /// <remarks>This consideres there is only one value that can be pasted at one time</remarks>
        /// <param name="grid"></param>
        /// <param name="targetSelection"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected virtual bool CanPasteTextInBody(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            bool pasteable = !CheckBodyReadOnly(grid, targetSelection);
            if (pasteable)
            {
                pasteable = false;
                foreach (AreaDescription area in targetSelection)
                {
                    foreach (object rowId in (object[])area.RowIdentifiers)
                    {
                        foreach (string colId in area.ColumnIdentifiers)
                        {
                            if (rowId == AreaDescription.DefaultRow)
                            {
                                pasteable |= CanPasteTextInBodyDefaultInputRowCell(grid, colId, args);
                            }
                            else
                            {
                                pasteable |= CanPasteTextInBodyCell(grid, colId, rowId, args);
                            }
                            if (pasteable)
                            {
                                break;
                            }
                        }
                        if (pasteable)
                        {
                            break;
                        }
                    }
                    if (pasteable)
                    {
                        break;
                    }
                }
            }

            return pasteable;
        }

        /// <summary>
        /// Checks if the pasted string is pasteable in a single cell which is a default input row.
        /// </summary>
        /// <param name="grid">grid</param>
        /// <param name="columnIdent">column identifier</param>
        /// <param name="args">data object</param>
        /// <returns>true if text is pasteable in this single input cell, otherwise false.</returns>
        protected virtual bool CanPasteTextInRowHeaderDefaultInputRowCell(IGrid grid, String columnIdent, CommandArgs args)
        {
            return false;
        }

        /// <summary>
        /// Checks if the pasted string is pasteable in a single cell.
        /// </summary>
        /// <param name="grid">grid</param>
        /// <param name="columnIdent">column identifier</param>
        /// <param name="rowIdent">row identifier</param>
        /// <param name="args">data object</param>
        /// <returns>true if text is pasteable in this single input cell, otherwise false.</returns>
        protected virtual bool CanPasteTextInRowHeaderCell(IGrid grid, String columnIdent, object rowIdent, CommandArgs args)
        {
            return false;
        }

        /// <summary>
        /// Checks whether a paste operation in a body containing text is possible.
        /// Currently not used for the row header grid.
        /// </summary>
        /// <remarks>This consideres there is only one value that can be pasted at one time</remarks>
        /// <param name="grid"></param>
        /// <param name="targetSelection"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected virtual bool CanPasteTextInRowHeader(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            bool pasteable = false;
            foreach (AreaDescription area in targetSelection)
            {
                foreach (object rowId in (object[])area.RowIdentifiers)
                {
                    foreach (string colId in area.ColumnIdentifiers)
                    {
                        if (rowId == AreaDescription.DefaultRow)
                        {
                            pasteable |= CanPasteTextInRowHeaderDefaultInputRowCell(grid, colId, args);
                        }
                        else
                        {
                            pasteable |= CanPasteTextInRowHeaderCell(grid, colId, rowId, args);
                        }
                        if (pasteable)
                        {
                            break;
                        }
                    }
                    if (pasteable)
                    {
                        break;
                    }
                }
                if (pasteable)
                {
                    break;
                }
            }
            return pasteable;
        }

        /// <summary>
        /// Checks if the pasted data can be used to create objects in the body margin.
        /// </summary>
        /// <remarks>Currently there is no standard scenario.</remarks>
        /// <param name="grid">grid</param>
        /// <param name="args">data object</param>
        /// <returns>true if the data is pasteable in the margin, otherwise false.</returns>
        protected virtual bool CanPasteInBodyMargin(IGrid grid, CommandArgs args)
        {
            return false;
        }

        /// <summary>
        /// Checks if the pasted data can be used to create objects in the row header margin.
        /// </summary>
        /// <remarks>The standard scenario is to create objects corresponding to the region specification,
        /// this is overridden, when more refinement is known.</remarks>
        /// <param name="grid">grid</param>
        /// <param name="args">data object</param>
        /// <returns>true if the data is pasteable in the margin, otherwise false.</returns>
        protected virtual bool CanPasteInRowHeaderMargin(IGrid grid, CommandArgs args)
        {
            return false;
        }
        #region Paste Methods

        /// <summary>
        /// Checks if the Paste can be done with the given selection.
        /// </summary>
        /// <remarks> We need to join the default row area with the selection. Otherwise once the
        /// hmiobject to paste isn't available, the object with which the operation should be done is
        /// missing. We need to look hierarchically. In the most intuitive way we will search along the
        /// areas that comprise one data member first, and then search along the list of the members,
        /// this extends the rules.<br>
        /// Example: Content of data format is<br>
        /// TEXT1 TEXT2, TEXT3<br>
        /// Where TEXT 1 should be pasted in row 1, and the others in the next row.
        /// The area containing TEXT1 is defined as<br>
        /// Name:Row 1<br>
        /// The area containing TEXT2 and TEXT3 is defined as<br>
        /// Name:Row 2 OtherName:Row 3<br>
        /// As result the search continues to OtherName:Row 3, because Name:Row 2 is not available.</remarks>
        /// <param name="grid">current grid</param>
        /// <param name="targetSelection">current selection in grid</param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected virtual ReproductionModes CanPaste(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            // The result is a flag set. Callers test Allowed through IsAllowed and then the
            // Body/RowHeader, Main/Margin and format bits to choose a paste branch.
            ReproductionModes mode = ReproductionModes.Forbidden;
            IDataObject dataObject = ((object[])args.Arguments)[0] as IDataObject;
            if (dataObject != null)
            {
                // A multi-row selection is redirected to the row header grid even when the body
                // raised the command. After this, grid equals neither Body nor RowHeader only for
                // a third grid, and then the mode stays Forbidden.
                grid = (IsCommandForRowArea(grid, args)) ? RowHeader : grid;
                // A null selection means a paste into the empty margin area. It is handled only by
                // the margin hooks, which return false by default.
                if (targetSelection != null)
                {
                    if (grid == Body)
                    {
                        if (dataObject.GetDataPresent(typeof(GridAreaFormat).FullName, false) &&
                            CanPasteGridFormatInBody(grid, targetSelection, args))
                        {
                            // The formats are tried in a fixed order: grid format, project
                            // objects, serialized property, then text. The first one allowed wins,
                            // because each later test runs only while the mode is still not
                            // Allowed.
                            mode = ReproductionModes.Allowed | ReproductionModes.Body | ReproductionModes.Main | ReproductionModes.GridFormat;
                        }
                        // GetMerger is called here without a null check. If it returns null,
                        // HasHmiObjects throws.
                        if (!IsAllowed(mode) && GetMerger(dataObject).HasHmiObjects && CanPasteUtahObjectsInBody(grid, targetSelection, args))
                        {
                            mode = ReproductionModes.Allowed | ReproductionModes.Body | ReproductionModes.Main | ReproductionModes.UtahObjects;
                        }
                        if (!IsAllowed(mode) && CanPasteSerializedPropertyInBody(grid, targetSelection, args))
                        {
                            mode = ReproductionModes.Allowed | ReproductionModes.Body | ReproductionModes.Main | ReproductionModes.SerializedObject;
                        }
                        if (!IsAllowed(mode) && IsTextFormatPresent(dataObject) && CanPasteTextInBody(grid, targetSelection, args))
                        {
                            mode = ReproductionModes.Allowed | ReproductionModes.Body | ReproductionModes.Main | ReproductionModes.Text;
                        }
                    }
                    else if (grid == RowHeader)
                    {
                        if (dataObject.GetDataPresent(typeof(GridAreaFormat).FullName, false) &&
                            CanPasteGridFormatInRowHeader(grid, targetSelection, args))
                        {
                            mode = ReproductionModes.Allowed | ReproductionModes.RowHeader | ReproductionModes.Main | ReproductionModes.GridFormat;
                        }
                        if (!IsAllowed(mode) && GetMerger(dataObject).HasHmiObjects && CanPasteUtahObjectsInRowHeader(grid, targetSelection, args))
                        {
                            mode = ReproductionModes.Allowed | ReproductionModes.RowHeader | ReproductionModes.Main | ReproductionModes.UtahObjects;
                        }
                        if (!IsAllowed(mode) && IsTextFormatPresent(dataObject) && CanPasteTextInRowHeader(grid, targetSelection, args))
                        {
                            mode = ReproductionModes.Allowed | ReproductionModes.RowHeader | ReproductionModes.Main | ReproductionModes.Text;
                        }
                    }
                }
                else
                {
                    if (grid == Body)
                    {
                        if (CanPasteInBodyMargin(grid, args))
                        {
                            mode = ReproductionModes.Allowed | ReproductionModes.Body | ReproductionModes.Margin;
                        }
                    }
                    else if (grid == RowHeader)
                    {
                        if (CanPasteInRowHeaderMargin(grid, args))
                        {
                            mode = ReproductionModes.Allowed | ReproductionModes.RowHeader | ReproductionModes.Margin;
                        }
                    }
                }
            }

            return mode;
        }

        /// <summary>
        /// Pastes grid format data in the body area.
        /// </summary>
        /// <returns>true if successful, false if not</returns>
        protected virtual bool PasteGridFormatInBody(IGrid grid, IDataObject dataObject, AreaDescription destinationArea)
        {
            bool retVal = false;
            if (dataObject.GetDataPresent(typeof(GridAreaFormat).FullName, false))
            {
                GridAreaFormat gridFormat = new GridAreaFormat(dataObject);
                this.PasteGridAreaFormat(grid, gridFormat, destinationArea);
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Pastes grid format data in the body area.
        /// </summary>
        protected virtual void PasteGridFormatInBody(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            foreach (AreaDescription area in targetSelection)
            {
                PasteGridFormatInBody(grid, ((object[])args.Arguments)[0] as IDataObject, area);
            }
        }

        /// <summary>
        /// Pastes a serialized property in the body area.
        /// </summary>
        /// <returns>true if successful, false if not</returns>
        protected virtual bool PasteSerializedPropertyInBody(IGrid grid, IDataObject dataObject, AreaDescription destinationArea)
        {
            bool retVal = false;
            using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
            {
                foreach (object rowId in (object[])destinationArea.RowIdentifiers)
                {
                    object localRowId = CheckForDefaultRowForPaste(rowId);
                    foreach (string colId in destinationArea.ColumnIdentifiers)
                    {
                        AreaDescription localDestinationArea = new AreaDescription(new string[] { colId }, new object[] { localRowId });
                        PasteCell(dataObject, grid, localDestinationArea);
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Pastes a serialized property in the body area.
        /// </summary>
        protected virtual void PasteSerializedPropertyInBody(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            foreach (AreaDescription area in targetSelection)
            {
                PasteSerializedPropertyInBody(grid, ((object[])args.Arguments)[0] as IDataObject, area);
            }
        }

        /// <summary>
        /// Pastes utah objects in the body area.
        /// </summary>
        /// <returns>true if successful, false if not</returns>
        protected virtual bool PasteUtahObjectsInBody(IGrid grid, IDataObject dataObject, AreaDescription destinationArea)
        {
            bool retVal = false;
            IProjectMerger merger = GetMerger(dataObject);

            if (merger != null && merger.HasHmiObjects)
            {
                IList rootObjects = merger.GetRootObjects();
                // Only exactly one non-empty root handle is pasted. This matches the single-object
                // rule in MergerContainsAssignableHandle.
                if (rootObjects != null && rootObjects.Count == 1 && (rootObjects[0] is HmiObjectHandle) && ((HmiObjectHandle)rootObjects[0] != HmiObjectHandle.Empty))
                {
                    using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
                    {
                        foreach (object rowId in (object[])destinationArea.RowIdentifiers)
                        {
                            object localRowId = CheckForDefaultRowForPaste(rowId);
                            foreach (string colId in destinationArea.ColumnIdentifiers)
                            {
                                PasteUtahObjectsInBodyCell(grid, colId, localRowId, merger);
                                retVal = true;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Pastes one utah object in one column - row intersection.
        /// </summary>
        protected virtual void PasteUtahObjectsInBodyCell(IGrid grid, String columnIdent, object rowIdent, IProjectMerger merger)
        {
            AreaDescription cellArea = new AreaDescription(new String[] { columnIdent }, new object[] { rowIdent });
            PropertyDescriptor propertyDesc = GetPropertyDescriptor(grid, cellArea);
            object referringObject;

            if (propertyDesc != null)
            {
                referringObject = GetReferringObject(grid, cellArea);
                if (referringObject is IHmiObject)
                {
                    CanPasteResults results = merger.CanPasteObjects(((IHmiObject)referringObject).Handle, propertyDesc.Name, merger.GetRootObjectInfos());
                    if (results == CanPasteResults.MultipleObjects || results == CanPasteResults.SingleObject)
                    {
                        // Read-only is checked again at write time, because the selection check
                        // allows a paste when any single cell is writable.
                        if (!IsReadOnly(referringObject, columnIdent))
                        {
                            // CanPasteResults.SingleObject is always passed, whatever results
                            // reported.
                            merger.PasteObjects(((IHmiObject)referringObject).Handle, propertyDesc.Name, merger.GetRootObjectInfos(), CanPasteResults.SingleObject, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pastes utah objects in the body area.
        /// </summary>
        protected virtual void PasteUtahObjectsInBody(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            foreach (AreaDescription area in targetSelection)
            {
                PasteUtahObjectsInBody(grid, ((object[])args.Arguments)[0] as IDataObject, area);
            }
        }

        /// <summary>
        /// Pastes utah objects in a row header.
        /// </summary>
        protected virtual void PasteUtahObjectsInRowHeader(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            // Objects are created only when the single selected row is the default input row. Any
            // other selection is handed to the shared copy-paste command target.
            if (targetSelection.Count == 1 && targetSelection[0].RowIdentifiers.Length == 1 && targetSelection[0].RowIdentifiers[0] == AreaDescription.DefaultRow)
            {
                IList pastedList = null;

                IDataObject dataObject = ((object[])args.Arguments)[0] as IDataObject;
                if (dataObject != null)
                {
                    IProjectMerger merger = GetMerger(dataObject);
                    IList rootObjectInfos = merger.GetRootObjectInfosNotDeleted();
                    //attention: merger.paste returns pastedList with as many elements as sent in
                    // this is necessary to be able to output in errorLog that there is an error for this item
                    ArrayList handles = new ArrayList();

                    for (int i = 0; i < rootObjectInfos.Count; i++)
                    {
                        // We are not interested with HmiDevices inside the clipboard
                        ArrayList handleAndAlternates = AddHandleAndAlternates(null, rootObjectInfos[i] as RootObjectInfo);
                        bool found = false;
                        foreach (HmiObjectHandle handle in handleAndAlternates)
                        {
                            // The handle or alternate of this grid's managed type is chosen. If
                            // none exists, the first entry is used, so every root object gives one
                            // handle.
                            if (handle.HmiType == HmiTypeManaged)
                            {
                                handles.Add(handle);
                                found = true;
                                break;
                            }
                        }
                        if (!found && handleAndAlternates.Count > 0)
                        {
                            handles.Add(handleAndAlternates[0]);
                        }
                    }

                    if (handles.Count > 0)
                    {
                        // The parent is set before pasting, so the new objects are created under
                        // this grid's parent.
                        merger.SetParent(handles, parent);
                        using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
                        {
                            pastedList = merger.PasteObjects(handles);
                        }
                    }
                    // pastedList is still null when no handles were found. The result args are
                    // created anyway.
                    ReproductionResultArgs resultArgs = new ReproductionResultArgs(pastedList, ReproductionResultArgs.ReproductionOperation.Paste);
                    ArrayList listForArgs = null;
                    if (((object[])args.Arguments) != null)
                    {
                        listForArgs = new ArrayList((object[])args.Arguments);
                    }
                    else
                    {
                        listForArgs = new ArrayList();
                    }
                    // The result is put at Arguments[0]. DoPostProcessing and
                    // DoEditDeletePostProcessing read slot 0 as ReproductionResultArgs.
                    listForArgs.Insert(0, resultArgs);
                    args.Arguments = listForArgs.ToArray();
                }
            }
            else
            {
                ICommandTarget target = this.CommandTarget;
                if (target != null)
                {
                    target.OnCommand(grid, args);
                }
            }
        }

        /// <summary>
        /// Pastes text data in the body area.
        /// </summary>
        /// <returns>true if successful, false if not</returns>
        protected virtual bool PasteTextInBody(IGrid grid, IDataObject dataObject, AreaDescription destinationArea)
        {
            bool isPasted = false;
            if (GetTextFormat(dataObject) != null)
            {
                using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
                {
                    foreach (object rowId in (object[])destinationArea.RowIdentifiers)
                    {
                        object localRowId = CheckForDefaultRowForPaste(rowId);
                        foreach (string colId in destinationArea.ColumnIdentifiers)
                        {
                            AreaDescription localDestinationArea = new AreaDescription(new string[] { colId }, new object[] { localRowId });
                            PasteCell(dataObject, grid, localDestinationArea);
                            isPasted = true;
                        }
                    }
                }
            }
            return isPasted;
        }

        /// <summary>
        /// Pastes text data in the body area.
        /// </summary>
        protected virtual void PasteTextInBody(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            foreach (AreaDescription area in targetSelection)
            {
                PasteTextInBody(grid, ((object[])args.Arguments)[0] as IDataObject, area);
            }
        }

        /// <summary>
        /// Helper function to prepare an array [dataObject, args] and create a new 
        /// commandargs object from this plus the old one parameters.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected CommandArgs PrepareCommandArgsWithDataObject(IDataObject dataObject, CommandArgs args)
        {
            ArrayList listForArgs = null;
            if (((object[])args.Arguments) != null)
            {
                listForArgs = new ArrayList((object[])args.Arguments);
            }
            else
            {
                listForArgs = new ArrayList();
            }
            // The data object is put in front unless it is already first, so Arguments[0] is
            // always the data object that the CanPaste... and Paste... methods cast to.
            if (listForArgs.Count == 0 || ((listForArgs[0] as IDataObject) != dataObject))
            {
                listForArgs.Insert(0, dataObject);
            }
            // A new CommandArgs is returned and the caller's args is left as it is. Results
            // written into the copy must be moved back explicitly.
            return new CommandArgs(args.CommandID, args.CommandExt, args.Type2Load, args.ForceLoad,
                args.UpdateUI, args.StateIfNotHandled, args.StateIfNotAvailable,
                listForArgs.ToArray());
        }

        /// <summary>
        /// Get the contents of the clipboard and send it to the grid
        /// </summary>
        /// <param name="sender">The owner of the command. In most cases this is the toolbar.</param>
        /// <param name="grid">The grid to be updated.</param>
        /// <param name="targetSelection">The area to be updated.</param>
        /// <param name="args">Command arguments.</param>
        /// <returns>true if the paste was allowed, otherwise false.</returns>
        public virtual bool DoEditPaste(object sender, IGrid grid, Selection targetSelection, CommandArgs args)
        {
            // The target selection and grid are stored before the default row is joined in.
            // CanPaste and the Is...Area checks read these fields, not the parameters.
            this.targetSelection = targetSelection;
            this.targetGrid = grid;

            IDataObject dataObject = GetDataObjectFromCommandArgs(args);
            if (dataObject == null)
            {
                // If args carries no data object, the live clipboard is used.
                dataObject = FormatterService.GetClipboardData();
            }

            // The default input row is joined in before checking, so that a paste can still target
            // a new row when no existing object accepts the data.
            targetSelection = JoinAreasAndDefaultArea(targetSelection);
            CommandArgs localArgs = PrepareCommandArgsWithDataObject(dataObject, args);
            ReproductionModes mode = CanPaste(grid, targetSelection, localArgs);

            // The grid is switched by the stored selection, as in CanPaste. This keeps the paste
            // branch on the same grid that CanPaste judged.
            grid = (IsCommandForRowArea(sender, args)) ? RowHeader : grid;
            if (IsAllowed(mode))
            {
                if ((mode & ReproductionModes.Body) == ReproductionModes.Body)
                {
                    if ((mode & ReproductionModes.Main) == ReproductionModes.Main)
                    {
                        if ((mode & ReproductionModes.GridFormat) == ReproductionModes.GridFormat)
                        {
                            PasteGridFormatInBody(grid, targetSelection, localArgs);
                        }
                        else if ((mode & ReproductionModes.UtahObjects) == ReproductionModes.UtahObjects)
                        {
                            PasteUtahObjectsInBody(grid, targetSelection, localArgs);
                        }
                        else if ((mode & ReproductionModes.SerializedObject) == ReproductionModes.SerializedObject)
                        {
                            PasteSerializedPropertyInBody(grid, targetSelection, localArgs);
                        }
                        else if ((mode & ReproductionModes.Text) == ReproductionModes.Text)
                        {
                            PasteTextInBody(grid, targetSelection, localArgs);
                        }
                    }
                    else if ((mode & ReproductionModes.Margin) == ReproductionModes.Margin)
                    {
                        PasteInBodyMargin(grid, localArgs);
                    }
                }
                else if ((mode & ReproductionModes.RowHeader) == ReproductionModes.RowHeader)
                {
                    if ((mode & ReproductionModes.Main) == ReproductionModes.Main)
                    {
                        if ((mode & ReproductionModes.GridFormat) == ReproductionModes.GridFormat)
                        {
                            PasteGridFormatInRowHeader(grid, targetSelection, localArgs);
                        }
                        else if ((mode & ReproductionModes.UtahObjects) == ReproductionModes.UtahObjects)
                        {
                            PasteUtahObjectsInRowHeader(grid, targetSelection, localArgs);
                            // In the row header object branch, the pasted result is copied back to
                            // the caller's args. DoEditPastePostProcessing can then store it, and
                            // DoPostProcessing selects the new rows.
                            args.Arguments = localArgs.Arguments;
                        }
                        else if ((mode & ReproductionModes.Text) == ReproductionModes.Text)
                        {
                            PasteTextInRowHeader(grid, targetSelection, localArgs);
                        }
                    }
                    else if ((mode & ReproductionModes.Margin) == ReproductionModes.Margin)
                    {
                        PasteInRowHeaderMargin(grid, localArgs);
                    }
                }
            }
            return IsAllowed(mode);
        }

        /// <summary>
        /// Stores the command arguments for the post processing after a paste.
        /// </summary>
        /// <param name="sender">The owner of the command. In most cases this is the toolbar.</param>
        /// <param name="grid">The grid to be updated.</param>
        /// <param name="targetSelection">The area to be updated.</param>
        /// <param name="args">Command arguments.</param>
        public virtual void DoEditPastePostProcessing(object sender, IGrid grid, Selection targetSelection, CommandArgs args)
        {
            this.pastePostProcessingStore = args;
        }

        #endregion

        /// <summary>
        /// Select pasted objects in uaStatus.
        /// </summary>
        protected void DoPostProcessing()
        {
            try
            {
                // This runs from the UI update event and does something only when a paste result
                // was stored. The stored value is cleared in finally, so each stored result is
                // handled once.
                if (this.pastePostProcessingStore != null && this.pastePostProcessingStore.Arguments != null && ((object[])this.pastePostProcessingStore.Arguments).Length > 0)
                {
                    ReproductionResultArgs resultArgs = ((object[])this.pastePostProcessingStore.Arguments)[0] as ReproductionResultArgs;
                    if (resultArgs != null && resultArgs.Operation == ReproductionResultArgs.ReproductionOperation.Paste)
                    {
                        ArrayList rowIdentifiers = new ArrayList();
                        foreach(HmiObjectHandle handle in resultArgs.HandleArray)
                        {
                            rowIdentifiers.Add(UtahDependencies.HmiObjectViewData.ConvertToRowIdentifier(handle, context));
                        }
                        if (RowHeader != null)
                        {
                            // The new rows are selected in the row header when one exists,
                            // otherwise in the body.
                            RowHeader.CreateSelection(AreaDescription.AllColumns, rowIdentifiers.ToArray());
                        }
                        else
                        {
                            Body.CreateSelection(AreaDescription.AllColumns, rowIdentifiers.ToArray());
                        }
                    }
                }
            }
            finally
            {
                // flag to indicate that we are no longer pasting
                pastePostProcessingStore = null;
            }
        }

        /// <summary>
        /// Helper method to check the passed in rowIdent for being DefaultRow.
        /// In case of being default row, a new row will be created.
        /// The new row identifier will be returned if DefaultRow was passed as rowIdent.
        /// The original rowIdent will be returned if it is not DefaultRow.
        /// </summary>
        /// <param name="rowIdent">the row identifiert to be checked</param>
        /// <returns>the rowIdent or the rowIdent of the new created data row.</returns>
        protected object CheckForDefaultRowForPaste(object rowIdent)
        {
            if (rowIdent == AreaDescription.DefaultRow)
            {
                // if current grid is empty, new row needs to be inserted at the beginning, too
                object insertLocation = AreaDescription.BottomRow;
                if (Body.GridData.GetRowCount() == 0)
                {
                    insertLocation = AreaDescription.TopRow;
                }
                return Body.AddRow(insertLocation, null);
            }
            return rowIdent;
        }

        /// <summary>
        /// Pastes one clipboard cell into a cell defined by an area with single row and single
        /// column identifier at the next free row or at the specified index.
        /// </summary>
        /// This method assumes that clipboardCell will be null if the clipboard doesn't contain
        /// a text. In that case, the given dataObject will not be pasted. It will be raised to
        /// base methods and therefore ensure extensibility.
        /// <param name="dataObject">The data container</param>
        /// <param name="grid">The grid to paste the data to</param>
        /// <param name="cellArea">The area to paste into</param>
        protected virtual void PasteCell(IDataObject dataObject, IGrid grid, AreaDescription cellArea)
        {
            PropertyDescriptor propertyDescriptor = GetPropertyDescriptor(grid, cellArea);
            if (propertyDescriptor != null)
            {
                // A value of the exact property type wins over text. Text is only used when no
                // serialized value for that type is present.
                if (IsSerializedPropertyInDataObject(dataObject, propertyDescriptor))
                {
                    // The propertyDescriptor has data of the correct type
                    object serializedValue = dataObject.GetData(propertyDescriptor.PropertyType.FullName, false);
                    object referringObject = GetReferringObject(grid, cellArea);
                    // The value is validated and the read-only state checked before writing. Null
                    // or read-only objects are skipped silently.
                    if (referringObject != null && IsValid(referringObject, cellArea.ColumnIdentifiers[0], serializedValue)
                        && !IsReadOnly(referringObject, cellArea.ColumnIdentifiers[0]))
                    {
                        propertyDescriptor.SetValue(referringObject, serializedValue);
                    }
                }
                else if (IsTextFormatPresent(dataObject))
                {
                    object data = GetTextFormat(dataObject);
                    // The propertyDescriptor has no data -> try to convert the textual data
                    PasteStringInArea(grid, data as string, cellArea);
                }
            }
        }

        #region UpdateUI Methods

        /// <summary>
        /// Updates the GUI-element (usually a <see cref="ToolBarItem"/>)
        /// assigned to a grid insert element command.
        /// The availability of this command depends on the current ObjectCreationAccess
        /// of the corresponding object (see <see cref="HmiObjects"/>) and 
        /// if an object name (not in use) can be retrieved. Additionally the command 
        /// can be disabled for a grid by calling <see cref="DisableObjectCreation()"/>.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        /// <returns>Execution state; true if this items wants to continue execution; false otherwise.</returns>
        public virtual bool DoEditInsertRowUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool processed = false;
            this.targetSelection = targetSelection;
            this.targetGrid = grid;
            if (IsCommandForRowArea(sender, commandArgs))
            {
                UpdateUiElements(sender, commandArgs, CanEditInsert(sender, commandArgs));
                UpdateUiNameAndIcon(sender, commandArgs);
                processed = true;
            }
            else
            {
                UpdateUiNameAndIcon(sender, commandArgs);
            }
            return processed;
        }

        /// <summary>
        /// Updates a new row to the row with the remembered row identifier.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        /// <returns>Execution state; true if this items wants to continue execution; false otherwise.</returns>
        public virtual bool DoEditInsert(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool processed = false;
            this.targetSelection = targetSelection;
            this.targetGrid = grid;

            if (CanEditInsert(sender, commandArgs))
            {
                // When using paste a new row will be inserted with the column textog the object which is copied to the clipboard.
                bool insert = true;
                // When the menu item carries a type name that differs from the managed type, the
                // insert is refused. This keeps a row of one type from being added through another
                // type's menu entry.
                if (this.manager != null)
                {
                    // Workaround for old information in the clipboard
                    // In case of old or faulty clipboard information
                    // newly created rows are assigned with copied values
                    // Resolved with FT15186
                    IMenuItemResource item = sender as IMenuItemResource;
                    if (item != null)
                    {
                        string s = item.MenuItemArgs as string;
                        if (s != null)
                        {
                            Type t = TypeResolver.Resolve(s, null);
                            if (this.manager != null && this.manager.HmiType != t)
                            {
                                insert = false;
                            }
                        }
                    }
                }

                if (insert)
                {
                    processed = DoRowInsert();
                }
            }
            return processed;
        }

        protected virtual bool CanEditInsert(object sender, CommandArgs commandArgs)
        {
            bool enabled = false;
            if (!this.disableObjectCreation)
            {
                if (IsCommandForRowArea(sender, commandArgs))
                {
                    enabled = true;
                }
            }
            return enabled;
        }

        /// <summary>
        /// Preprare jump to the end of the body.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        /// <returns>Execution state; true if this items wants to continue execution; false otherwise.</returns>
        public virtual bool DoEditInsertPostProcessing(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            if (this.lastInsertedRowIdentifier != null)
            {
                // The inserted row is selected in the first body column. The identifier is kept
                // from the last DoRowInsert.
                this.Body.CreateSelection(new string[] { this.Body.Columns[0].Identifier }, new object[] { this.lastInsertedRowIdentifier });
            }
            return true;
        }

        /// <summary>
        /// Method performs insert a row in the grid.
        /// </summary>
        /// <returns></returns>
        public virtual bool DoRowInsert()
        {
            bool rowInserted = false;
            if (Body != null)
            {
                if (targetSelection != null && targetSelection.Count > 0 && targetSelection.Last != null && targetSelection.Last.RowIdentifiers.Length > 0)
                {
                    // The row identifier used is the last one of the last selected area.
                    lastInsertedRowIdentifier = Body.AddRow(targetSelection.Last.RowIdentifiers[targetSelection.Last.RowIdentifiers.Length - 1], null);
                    rowInserted = true;
                }
                if (!rowInserted)
                {
                    lastInsertedRowIdentifier = Body.AddRow(AreaDescription.BottomRow, null);
                    rowInserted = true;
                }
            }
            return rowInserted;
        }
        /// <summary>
        /// Updates the GUI-element (usually a <see cref="Siemens.Welrator.Hmi.Utah.Common.Controls.ToolBarItem"/>)
        /// assigned to a grid delete element command.
        /// The availability of this command depends on the current ObjectCreationAccess
        /// of the corresponding object (see <see cref="HmiObjects"/>) and 
        /// if an object name (not in use) can be retrieved. Additionally the command 
        /// can be disabled for a grid by calling <see cref="DisableObjectCreation()"/>.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        /// <returns>Execution state; true if this items wants to continue execution; false otherwise.</returns>
        public virtual bool DoEditDeleteUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool processed = false;
            this.targetSelection = targetSelection;
            this.targetGrid = grid;
            // The delete entry is enabled here only for cell selections, or for row selections
            // when object deletion is disabled. Otherwise the row command is left to other
            // handlers.
            if (!IsCommandForRowArea(sender, commandArgs) || this.disableObjectDeletion)
            {
                UpdateUiElements(sender, commandArgs, CanEditDelete(sender, commandArgs));
                processed = true;
            }
            return processed;
        }

        /// <summary>
        /// Helper method. Checks for rowIdentifier bein inside one of the selected areas.
        /// </summary>
        /// <param name="rowIdent">target candidate</param>
        /// <param name="selection">The selection</param>
        /// <returns></returns>
        protected bool RowIdentifierInSelection(object rowIdent, Selection selection)
        {
            bool inSelection = false;
            foreach (AreaDescription area in selection)
            {
                if (area.RowIdentifiers != null)
                {
                    foreach (object id in (object[])area.RowIdentifiers)
                    {
                        // Identifiers are compared by reference, not with Equals.
                        if (rowIdent == id)
                        {
                            inSelection = true;
                            break;
                        }
                    }
                }
            }
            return inSelection;
        }

        /// <summary>
        /// Enqueues next row identifier to the command arguments.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        public virtual void DoEditDeletePreProcessing(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            this.targetSelection = targetSelection;
            this.targetGrid = grid;

            if (IsCommandForRowArea(sender, commandArgs))
            {
                HmiObjectHandle nextObject = HmiObjectHandle.Empty;
                if (targetSelection.Last != null && targetSelection.Last.RowIdentifiers.Length > 0)
                {
                    object rowIdent = targetSelection.Last.RowIdentifiers[targetSelection.Last.RowIdentifiers.Length - 1];
                    Hashtable processedIds = new Hashtable();
                    // This walks down the rows from the last selected one until it reaches a row
                    // that is not selected. That row is remembered so the selection can move to it
                    // after the delete.
                    while (rowIdent != null)
                    {
                        // Each step asks for the row after rowIdent, one row high, in the
                        // left-most column. Index 1 of the returned rows is the next row.
                        IAreaData subRowAreaData = Body.GridData.RetrieveAreaData(new AreaDescription(new string[] { "_mostleftcolumn_" }, rowIdent, 1));
                        rowIdent = null;
                        nextObject = HmiObjectHandle.Empty;
                        if (subRowAreaData.ContainedArea.RowIdentifiers.Length > 1 &&
                            subRowAreaData.ContainedArea.RowIdentifiers[1] != null &&
                            processedIds[subRowAreaData.ContainedArea.RowIdentifiers[1]] == null)
                        {
                            rowIdent = subRowAreaData.ContainedArea.RowIdentifiers[1];
                            // Visited identifiers are recorded so that a row area that repeats
                            // rows cannot cause an endless loop.
                            processedIds[rowIdent] = true;

                            if (!RowIdentifierInSelection(rowIdent, targetSelection))
                            {
                                nextObject = UtahDependencies.HmiObjectViewData.ConvertToHmiObjectHandle(rowIdent, context);
                                rowIdent = null;
                            }
                        }
                    }
                }
                ArrayList arguments = null;
                if (commandArgs.Arguments != null)
                {
                    arguments = new ArrayList((object[])commandArgs.Arguments);
                }
                else
                {
                    arguments = new ArrayList();
                }
                // If no unselected row follows, Empty is stored, and post-processing then selects
                // BottomRow.
                arguments.Insert(0, new ReproductionResultArgs(new HmiObjectHandle[] { nextObject }, ReproductionResultArgs.ReproductionOperation.Delete));
                commandArgs.Arguments = arguments.ToArray();
            }
        }

        /// <summary>
        /// Deleted an entry in the grid.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        /// <returns>Execution state; true if this items wants to continue execution; false otherwise.</returns>
        public virtual bool DoEditDelete(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool processed = false;
            this.targetSelection = targetSelection;
            this.targetGrid = grid;

            if (CanEditDelete(sender, commandArgs))
            {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // All cell resets form one undo step.
                    using (new TransactionHelper(myResourceManager.GetString("DeleteUndo"), this.transactionHost))
                    {
                        this.DeleteSelectedAreaContent();
                    }
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
                processed = true;
            }
            else if (IsCommandForRowArea(sender, commandArgs) && !this.disableObjectDeletion)
            {
                // Row deletes are passed to the shared command target. CommandTarget may be null
                // when there is no context.
                processed = this.CommandTarget.OnCommand(sender, commandArgs);
            }
            return processed;
        }

        /// <summary>
        /// Selected the next item after deletion if it is still available.
        /// Otherwise the nearest item is selected.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="args">command args, containing the command id.</param>
        public virtual void DoEditDeletePostProcessing(object sender, IGrid grid, Selection targetSelection, CommandArgs args)
        {
            if (args.Arguments != null && ((object[])args.Arguments).Length > 0)
            {
                ReproductionResultArgs resultArgs = ((object[])args.Arguments)[0] as ReproductionResultArgs;
                if (resultArgs != null && resultArgs.Operation == ReproductionResultArgs.ReproductionOperation.Delete)
                {
                    ArrayList rowIdentifiers = new ArrayList();
                    foreach (HmiObjectHandle o in resultArgs.HandleArray)
                    {
                        if (o == HmiObjectHandle.Empty)
                        {
                            // Empty, or a handle with no row any more, falls back to BottomRow so
                            // that some row is still selected.
                            rowIdentifiers.Add(AreaDescription.BottomRow);
                        }
                        else
                        {
                            object rowIdent = UtahDependencies.HmiObjectViewData.ConvertToRowIdentifier(o, context);
                            if (rowIdent == null)
                            {
                                rowIdent = AreaDescription.BottomRow;
                            }
                            rowIdentifiers.Add(rowIdent);
                        }
                    }
                    if (RowHeader != null)
                    {
                        RowHeader.CreateSelection(AreaDescription.AllColumns, rowIdentifiers.ToArray());
                    }
                    else
                    {
                        Body.CreateSelection(AreaDescription.AllColumns, rowIdentifiers.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Deletes selected HmiObjects in grid area.
        /// </summary>
        /// <remarks>currentCell is used because this is part of the contextmenu, contextmenu is invoked by right
        /// mouse click which also selects the cell</remarks>
        protected void DeleteSelectedAreaContent()
        {
            foreach (AreaDescription area in targetSelection)
            {
                foreach (string colId in area.ColumnIdentifiers)
                {
                    foreach (object rowId in (object[])area.RowIdentifiers)
                    {
                        // area must be copied because colId and rowId are proper members of 
                        // a selection, so an assignment to them would even propagate trough the 
                        // assigned object.
                        AreaDescription singleCellArea = new AreaDescription(new string[] { colId }, new object[] { rowId });
                        DeleteCellContent(targetGrid, singleCellArea);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the name of the ConstValue manager.
        /// </summary>
        protected IHmiObjects SystemManager
        {
            get
            {
                if (systemManager == null && context != null)
                {
                    IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
                    if (managerHost != null)
                    {
                        systemManager = managerHost[TypeResolver.SystemMessage];
                    }
                }
                return systemManager;
            }
        }

        /// <summary>
        /// Deletes the content of a given cell.
        /// </summary>
        /// <param name="grid">The grid where the cell is located</param>
        /// <param name="cellArea">the cell to be deleted.</param>
        protected void DeleteCellContent(IGrid grid, AreaDescription cellArea)
        {
            PropertyDescriptor pd = GetPropertyDescriptor(grid, cellArea);
            object refObject = GetReferringObject(grid, cellArea);
            if (pd != null && refObject != null && pd.Attributes != null && !IsReadOnly(refObject, pd.Name, ReadOnlyScenario.Delete))
            {
                // A default value attribute is converted through the cell's converter and written.
                // If the conversion yields null nothing is written. Without the attribute the
                // property is reset.
                DefaultValueAttribute attDef = (DefaultValueAttribute)pd.Attributes[typeof(DefaultValueAttribute)];
                if (attDef != null)
                {
                    object val = attDef.Value;
                    val = GetTypeConvertToValue(grid, val, cellArea);
                    if (val != null)
                    {
                        pd.SetValue(refObject, val);
                    }
                }
                else
                {
                    pd.ResetValue(refObject);
                }
            }
        }

        protected object GetTypeConvertToValue(IGrid grid, object val, AreaDescription cellArea)
        {
            object stringVal = null;
            if (val != null)
            {
                PropertyDescriptor pd = GetPropertyDescriptor(grid, cellArea);
                if (pd != null)
                {
                    TypeConverter converter = pd.Converter;
                    ITypeDescriptorContext typeDescriptorContext = GetTypeDescriptorContext(grid, cellArea);
                    if (converter != null && typeDescriptorContext != null)
                    {
                        try
                        {
                            if (converter.CanConvertFrom(typeDescriptorContext, val.GetType()))
                            {
                                // Conversion is tried first. A value already assignable to the
                                // property type is used unchanged. A FormatException is logged and
                                // gives null. Other exceptions propagate.
                                stringVal = converter.ConvertFrom(typeDescriptorContext, null, val);
                            }
                            else if (pd.PropertyType.IsAssignableFrom(val.GetType()))
                            {
                                stringVal = val;
                            }
                        }
                        catch (FormatException fe)
                        {
                            ErrorService.AddMessageToLogFile(this, fe);
                        }
                    }
                }
            }
            return stringVal;
        }

        /// <summary>
        /// Updates the GUI-element (usually a <see cref="ToolBarItem"/>)
        /// assigned to a grid delete element command.
        /// The availability of this command depends on the current ObjectCreationAccess
        /// of the corresponding object (see <see cref="HmiObjects"/>) and 
        /// if an object name (not in use) can be retrieved. Additionally the command 
        /// can be disabled for a grid by calling <see cref="DisableObjectCreation()"/>.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        /// <returns>Execution state; true if this items wants to continue execution; false otherwise.</returns>
        protected virtual bool CanEditDelete(object sender, CommandArgs commandArgs)
        {
            bool enabled = false;
            // Delete is offered only for cell selections, and only if at least one cell differs
            // from its default value and is not read-only for delete.
            if (!IsCommandForRowArea(sender, commandArgs) && targetSelection != null)
            {
                foreach (AreaDescription area in targetSelection)
                {
                    foreach (string colId in area.ColumnIdentifiers)
                    {
                        foreach (object rowId in (object[])area.RowIdentifiers)
                        {
                            AreaDescription singleCellArea = new AreaDescription(new string[] { colId }, new object[] { rowId });
                            PropertyDescriptor pd = GetPropertyDescriptor(targetGrid, singleCellArea);
                            object refObject = GetReferringObject(targetGrid, singleCellArea);
                            object value = null;
                            if (pd != null && refObject != null)
                            {
                                value = pd.GetValue(refObject);
                                Nullable<HmiObjectHandle> nullableValue = value as Nullable<HmiObjectHandle>;
                                if (nullableValue != null)//special case for hmiobjecthandle
                                {
                                    // Empty handle cells have nothing to delete and are skipped.
                                    if (nullableValue == HmiObjectHandle.Empty)
                                    {
                                        continue;
                                    }
                                }
                                if (pd.Attributes != null)
                                {
                                    DefaultValueAttribute attDef = (DefaultValueAttribute)pd.Attributes[typeof(DefaultValueAttribute)];
                                    if (attDef != null)
                                    {
                                        // Values are compared after conversion, so a default
                                        // stored as a string still matches a typed value.
                                        if (object.Equals(GetTypeConvertToValue(targetGrid, attDef.Value, singleCellArea), value))//value is already default value, no delete possible
                                        {
                                            continue;
                                        }
                                        // Cells without a default value attribute never enable
                                        // delete, although DeleteCellContent could reset them.
                                        enabled = !IsReadOnly(refObject, pd.Name, ReadOnlyScenario.Delete);
                                    }
                                }
                            }
                            if (enabled)
                            {
                                break;
                            }
                        }
                        if (enabled)
                        {
                            break;
                        }
                    }
                }
            }
            return enabled;
        }

        /// <summary>
        /// Pre-cut command processing.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        public virtual void DoEditCutPreProcessing(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            this.DoEditDeletePreProcessing(sender, grid, targetSelection, commandArgs);
        }

        /// <summary>
        /// Post-cut command processing.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="args">command args, containing the command id.</param>
        public virtual void DoEditCutPostProcessing(object sender, IGrid grid, Selection targetSelection, CommandArgs args)
        {
            this.DoEditDeletePostProcessing(sender, grid, targetSelection, args);
        }

        /// <summary>
        /// Updates the UI-elements for cutting.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        public virtual bool DoEditCutUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool processed = false;
            this.targetSelection = targetSelection;
            this.targetGrid = grid;
            if (!IsCommandForRowArea(sender, commandArgs) || this.disableObjectDeletion)
            {
                UpdateUiElements(sender, commandArgs, CanEditCut(sender, commandArgs));
                processed = true;
            }
            return processed;
        }

        /// <summary>
        /// Performs an edit cut.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        public virtual bool DoEditCut(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool processed = false;
            this.targetSelection = targetSelection;
            this.targetGrid = grid;

            if (CanEditCut(sender, commandArgs))
            {
                // Cut is a copy followed by a delete with the same args. The copy command ID then
                // reaches CreateDataObjectForCell as Edit.Cut.
                this.DoEditCopy(sender, grid, targetSelection, commandArgs);
                this.DoEditDelete(sender, grid, targetSelection, commandArgs);
                processed = true;
            }
            else if (IsCommandForRowArea(sender, commandArgs))
            {
                processed = this.CommandTarget.OnCommand(sender, commandArgs);
            }
            return processed;
        }

        /// <summary>
        /// Checks if cut operation is enabled.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        protected virtual bool CanEditCut(object sender, CommandArgs commandArgs)
        {
            // Cut is allowed exactly when delete is allowed, so cells at their default value
            // cannot be cut.
            return this.CanEditDelete(sender, commandArgs);
        }

        /// <summary>
        /// Updates the UI-elements for replace.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        public virtual bool DoEditReplaceUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool processed = false;
            this.targetSelection = targetSelection;
            this.targetGrid = grid;

            if (!IsCommandForRowArea(sender, commandArgs))
            {
                UpdateUiElements(sender, commandArgs, false);
                processed = true;
            }
            return processed;
        }

        /// <summary>
        /// Updates the UI-elements for copying. 
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        public virtual bool DoEditCopyUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool processed = false;
            this.targetSelection = targetSelection;
            this.targetGrid = grid;
            if (!IsCommandForRowArea(sender, commandArgs))//row selection
            {
                UpdateUiElements(sender, commandArgs, CanEditCopy(sender, commandArgs));
                processed = true;
            } 
            return processed;
        }

        public virtual bool DoEditFlatCopyUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            return false;
        }

        /// <summary>
        /// Executes the copy command.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="commandArgs">command args, containing the command id.</param>
        public virtual bool DoEditCopy(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool processed = false;
            this.targetSelection = targetSelection;
            this.targetGrid = grid;

            if (this.CanEditCopy(sender, commandArgs))
            {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // A single cell is copied with all its formats. Anything larger is copied as a
                    // GridAreaFormat matrix.
                    if (IsCommandForCellArea(sender, commandArgs))
                    {
                        AreaDescription cellArea = this.GetCellArea();
                        if (cellArea == null)
                        {
                            // The wait cursor is restored by finally even on this early return.
                            return processed;
                        }
                        this.DoEditCellCopy(cellArea, commandArgs);
                        processed = true;
                    }
                    else
                    {
                        this.DoEditSelectionCopy(grid, commandArgs);
                        processed = true;
                    }
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }
            return processed;
        }

        /// <summary>
        /// Gets a value indicating whether copy command is available for a given command args and sender.
        /// </summary>
        protected virtual bool CanEditCopy(object sender, CommandArgs commandArgs)
        {
            bool available = false;
            if (!IsCommandForRowArea(sender, commandArgs))
           {
                available = this.CanCopyBody(this.targetGrid, this.targetSelection, commandArgs);
            }
            return available;
        }

        /// <summary>
        /// Determine if the body selection can be Copied (Cut or Deleted).
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="targetSelection"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected virtual bool CanCopyBody(IGrid grid, Selection targetSelection, CommandArgs args)
        {
            bool canCopy = false;
            if (IsCommandForCellArea(grid, args))
            {
                // The default row area is used only when the selection is empty. Then row 0 is
                // DefaultRow and CanCopyBodyCell refuses it.
                AreaDescription area = targetSelection.DefaultRowSelection;
                if (targetSelection.Count > 0)
                {
                    area = targetSelection[0];//currentarea
                }
                canCopy = this.CanCopyBodyCell(grid, area.ColumnIdentifiers[0], ((object[])area.RowIdentifiers)[0], args);

            }
            else if (IsCommandForMultiArea(grid, args))
            {
                Selection areas = JoinAreasAndDefaultArea(targetSelection);
                canCopy = areas != null;
                //special check: if there is only the default row, then copying is dis-allowed
                if (canCopy && areas.Count == 1 && areas[0].RowIdentifiers != null && areas[0].RowIdentifiers.Length == 1 && areas[0].RowIdentifiers[0] == AreaDescription.DefaultRow)
                {
                    canCopy = false;
                }
            }
            return canCopy;
        }

        protected virtual bool CanCopyBodyCell(IGrid grid, String columnIdent, object rowIdent, CommandArgs args)
        {
            bool allowed = false;
            if (rowIdent != AreaDescription.DefaultRow)
            {
                AreaDescription cellArea = new AreaDescription(new String[] { columnIdent }, new object[] { rowIdent });
                allowed = this.CheckForValidPropValueCutCopyDel(grid, cellArea);
            }
            return allowed;
        }

        /// <summary>
        /// Helper method to support BodyCell_CanCopy and BodyCell_CanCut
        /// </summary>
        /// <param name="grid">The grid to be checked</param>
        /// <param name="cellArea">The area to be checked</param>
        /// <returns>true if the area can be copied, otherwise false.</returns>
        protected bool CheckForValidPropValueCutCopyDel(IGrid grid, AreaDescription cellArea)
        {
            bool retVal = false;
            if (GetPropertyValue(grid, cellArea) != null)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Performs a selection copy in grid.
        /// </summary>
        protected void DoEditSelectionCopy(IGrid grid, CommandArgs args)
        {
            Selection areas = JoinAreasAndDefaultArea(targetSelection);
            // Only a single area is copied. After the join, several areas or a separate
            // default-row area copy nothing.
            if (areas.Count == 1)
            {
                GridAreaFormat gridFormat = GetGridAreaFormat(grid, areas[0], args);
                IDataObject dataObject = GetDataObjectFromCommandArgs(args);
                // Without a data object in args, the clipboard is set. Otherwise the caller's data
                // object is filled, as during a nested copy.
                if (dataObject == null)
                {
                    dataObject = this.FormatterService.CreateDataObject();
                    gridFormat.WriteToDataObject(dataObject);
                    this.FormatterService.SetClipboardData(dataObject, false, args.CommandID);
                }
                else
                {
                    gridFormat.WriteToDataObject(dataObject);
                }
            }
        }

        /// <summary>
        /// Create a Utah Object formatter data object.
        /// </summary>
        /// <param name="formatter">formatter to be used</param>
        /// <param name="grid">current grid</param>
        /// <param name="selection">current selection</param>
        /// <returns>Returns a data object with the clipboard format.</returns>
        protected virtual IDataObject CreateDataObjectForUtahObjects(IUtahFormatter formatter, IGrid grid, Selection selection)
        {
            IDataObject dataObject = null;
            if (selection != null)
            {
                ArrayList handleList = new ArrayList();
                foreach (AreaDescription area in selection)
                {
                    ICollection herdColl = UtahDependencies.HmiObjectViewData.ConvertToIHmiObjectCollection(area.RowIdentifiers, context);
                    if (herdColl != null)
                    {
                        handleList.AddRange(herdColl);
                    }
                }
                dataObject = CreateDataObjectForUtahObjects(formatter, handleList);
            }
            return dataObject;
        }

        /// <summary>
        /// Create a Utah Object formatter data object.
        /// </summary>
        /// <param name="formatter">formatter to be used</param>
        /// <param name="hmiObjects">HmiObject to be rendered to the formatter</param>
        /// <returns>Returns a data object with the clipboard format.</returns>
        protected IDataObject CreateDataObjectForUtahObjects(IUtahFormatter formatter, IList hmiObjects)
        {
            IDataObject dataObject = null;
            if (formatter != null && hmiObjects != null)
            {
                // internal data is copied, it is better to use the base data.
                formatter.AddRootObjects(hmiObjects);
                dataObject = formatter.DataObject;
            }
            return dataObject;
        }

        protected void PutTextFormatOnDataObject(IDataObject dataObject, IGrid grid, AreaDescription cellArea)
        {
            object refObject = GetPropertyValue(grid, cellArea);
            String textRepresentative = GetTypeConvertToString(grid, refObject, cellArea);
            PropertyDescriptor pd = GetPropertyDescriptor(grid, cellArea);
            if (pd != null)
            {
                object referringObject = GetReferringObject(grid, cellArea);
                if (referringObject != null)
                {
                    ITypeDescriptorContext tdc = new UITypeAdapter(null, this.context, referringObject, pd.Name);
                    HmiObjectHandle textHandle = HmiObjectHandle.Empty;
                    if (pd.PropertyType == typeof(HmiObjectHandle) && refObject is HmiObjectHandle)
                    {
                        textHandle = (HmiObjectHandle)refObject;
                    }
                    // The handle of a text object is looked for in three places: the value itself,
                    // the converter, then the owning object.
                    if (textHandle.IsEmpty && pd.Converter.CanConvertTo(tdc, typeof(HmiObjectHandle)))
                    {
                        object handle = pd.Converter.ConvertTo(tdc, null, refObject, typeof(HmiObjectHandle));
                        if (handle is HmiObjectHandle)
                        {
                            textHandle = (HmiObjectHandle)handle;
                        }
                    }
                    if (textHandle.IsEmpty && referringObject is IHmiObject)
                    {
                        textHandle = ((IHmiObject)referringObject).Handle;
                    }
                    if (textHandle.HmiType == TypeResolver.TextObject)
                    {
                        IHmiObject textObject = textHandle.GetHmiObject(this.context);
                        if (textObject != null)
                        {
                            IHmiText txt = textObject.BaseHmiObject as IHmiText;
                            if (txt != null && txt.IsFormattedText)
                            {
                                string oldTextRepresentative = textRepresentative;
                                // When the column is named after a culture, that language's
                                // content is used. Otherwise the default content is used.
                                if (CultureInfoX.IsCultureName(pd.Name))
                                {
                                    textRepresentative = txt.GetContent(pd.Name);
                                }
                                else
                                {
                                    textRepresentative = txt.Text;
                                }

                                // safe old and set formatted text
                                if (oldTextRepresentative != null)
                                {
                                    // The converted plain text is kept under XMLFormattedText, and
                                    // the formatted content is placed in the text slot below.
                                    dataObject.SetData("XMLFormattedText", false, oldTextRepresentative);
                                }
                            }
                        }
                    }
                }
            }

            // ALWAYS copy unformatted text to the dataObject. This is needed for backward
            // compatibility.
            if (textRepresentative != null)
            {
                // Plain text is always added, so every target that reads text can paste the cell.
                dataObject.SetData(textRepresentative);
            }
        }

        /// <summary>
        /// Create a data object from the cell content.
        /// </summary>
        /// <param name="grid">The cell's grid area</param>
        /// <param name="cellArea">The area to who's data is clipboarded.</param>
        /// <returns>Returns a data object with the clipboard format.</returns>
        protected virtual IDataObject CreateDataObjectForCell(IDataObject dataObject, IGrid grid, AreaDescription cellArea, CommandArgs args)
        {
            if (dataObject == null)
            {
                dataObject = this.FormatterService.CreateDataObject();
            }
            PutTextFormatOnDataObject(dataObject, grid, cellArea);
            PropertyDescriptor propertyDescriptor = GetPropertyDescriptor(grid, cellArea);
            // Values whose type cannot be parsed back from a string are also stored serialized
            // under the type's full name. PasteCell can then restore them exactly.
            if (propertyDescriptor != null && propertyDescriptor.Converter != null
                && !propertyDescriptor.Converter.CanConvertFrom(typeof(string))
                && propertyDescriptor.PropertyType != typeof(string))
            {
                // The type has no editable converter, so serialize the object
                object val = GetPropertyValue(grid, cellArea);
                if (val != null)
                {
                    dataObject.SetData(propertyDescriptor.PropertyType.FullName, false, val);
                }
            }
            string commandId = "Edit.Copy";
            if (args != null && args.CommandID != null && args.CommandID != String.Empty)
            {
                commandId = args.CommandID;
            }
            // Trying to create data objets for host-object properties.
            bool objectCreated = false;
            if (cellArea != null && cellArea.ColumnIdentifiers != null
                && cellArea.ColumnIdentifiers.Length == 1 && this.FormatterService != null 
                && this.ColumnsRepresentingObject.Contains(cellArea.ColumnIdentifiers[0])
                )
            {
                IUtahFormatter formatter = this.FormatterService.GetFormatter(context, commandId);
                if (formatter != null)
                {
                    formatter.SetBaseData(dataObject);
                    dataObject = this.CreateDataObjectForUtahObjects(formatter, grid, new Selection(cellArea));
                    objectCreated = true;
                }
            }
            if (!objectCreated && propertyDescriptor != null && propertyDescriptor.PropertyType == typeof(HmiObjectHandle))
            {
                // The type has no editable converter, so serialize the object
                object val = GetPropertyValue(grid, cellArea);
                if (val is HmiObjectHandle)
                {
                    HmiObjectHandle handle = (HmiObjectHandle)val;
                    if (!handle.IsEmpty && handle.HmiType != null)
                    {
                        object[] userDefined = null;
                        // Text objects skip the NonReusable check. Other types marked NonReusable
                        // are copied only as text or value, not as an object.
                        if (handle.HmiType != TypeResolver.TextObject)
                        {
                            userDefined = handle.HmiType.GetCustomAttributes(typeof(NonReusableAttribute), true);
                        }
                        if (userDefined == null || (userDefined.Length == 0))
                        {
                            IHmiObject hmiObject = handle.GetHmiObject(this.context);

                            if (hmiObject != null && hmiObject.BaseHmiObject != null)
                            {
                                IUtahFormatter formatter = this.FormatterService.GetFormatter(context, commandId);
                                if (formatter != null)
                                {
                                    formatter.SetBaseData(dataObject);
                                    IHmiObject[] listOfHmiObjects = { hmiObject.BaseHmiObject };
                                    dataObject = this.CreateDataObjectForUtahObjects(formatter, listOfHmiObjects);
                                    // For a cut the formatter renders a mini project, so the
                                    // copied object keeps its data even though the cell is cleared
                                    // afterwards.
                                    if (commandId == "Edit.Cut")
                                    {
                                        // Gross hack! Explanation: we have to remove
                                        // the cut-from-list flag from the hmiObjects, because we must keep
                                        // the internal data
                                        // but don't use cut in original grid (ES-2057)
                                        // read from HmiObject -> Render to UtahFormatter...
                                        formatter.RenderMiniProject();
                                    }
                                    objectCreated = true;
                                }

                            }
                        }
                    }
                }
            }
            return dataObject;

        }

        /// <summary>
        /// Get the DataObject in command args at first position or null if something is wrong.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected IDataObject GetDataObjectFromCommandArgs(CommandArgs args)
        {
            IDataObject dataObject = null;
            if (args != null && args.Arguments != null 
                && ((object[])args.Arguments).Length > 0 
                && (((object[])args.Arguments)[0]) is IDataObject)
            {
                dataObject = ((object[])args.Arguments)[0] as IDataObject;
            }
            return dataObject;
        }

        /// <summary>
        /// Internal method to copy single string data to clipboard
        /// </summary>
        /// <param name="cellArea"></param>
        protected void DoEditCellCopy(AreaDescription cellArea, CommandArgs args)
        {
            if (cellArea != null && cellArea.ColumnIdentifiers != null && cellArea.RowIdentifiers != null)
            {
                IDataObject dataObject = GetDataObjectFromCommandArgs(args);
                IDataObject localDataObject = CreateDataObjectForCell(dataObject, this.targetGrid, cellArea, args);
                // When no data object was passed in, the result goes to the clipboard. Otherwise
                // it replaces Arguments[0]; this is how GetGridAreaFormat collects each cell.
                if (dataObject == null && localDataObject != null)
                {
                    // save dataobject in clipboard
                    this.FormatterService.SetClipboardData(localDataObject, false, args.CommandID);
                }
                else
                {
                    ((object[])args.Arguments)[0] = localDataObject;
                }
            }
        }

        /// <summary>
        /// Updates the UI-elements for pasting.
        /// </summary>
        /// <param name="sender">The command henler requesting the action.</param>
        /// <param name="grid">Activer grid instance</param>
        /// <param name="targetSelection">target selections</param>
        /// <param name="args">command args, containing the command id.</param>
        public virtual bool DoEditPasteUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs args)
        {
            this.targetSelection = targetSelection;
            this.targetGrid = grid;

            IDataObject dataObject = FormatterService.GetClipboardData();
            // This follows the same steps as DoEditPaste, so the menu state matches what a paste
            // would do.
            targetSelection = JoinAreasAndDefaultArea(targetSelection);
            CommandArgs localArgs = PrepareCommandArgsWithDataObject(dataObject, args);
            ReproductionModes mode = CanPaste(grid, targetSelection, localArgs);
            UpdateUiElements(sender, args, IsAllowed(mode));
            return true;
        }

        /// <summary>
        /// Gets the Hmi Manager Host.
        /// </summary>
        protected IManagerHost ManagerHost
        {
            get
            {
                if (context != null)
                {
                    return context.GetService(typeof(IManagerHost)) as IManagerHost;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the Hmi Project of type IHmiProject.
        /// </summary>
        protected IHmiProject MainProject
        {
            get
            {
                if (ManagerHost != null)
                {
                    IProjectManager projectManager = ManagerHost[TypeResolver.Project] as IProjectManager;
                    if (projectManager != null)
                    {
                        return projectManager.GetMainProject() as IHmiProject;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Create a project merger for this paste operation.
        /// </summary>
        /// <param name="dataObject">Data container</param>
        /// <returns>Returns an instance of a project merger interface.</returns>
        protected IProjectMerger GetMerger(IDataObject dataObject)
        {
            // When the target is the active project, the merger uses this grid's context.
            // Otherwise it uses the main project's context, which must not be null.
            if (this.context.ProjectTarget == ProjectTargets.Active)
            {
                return this.FormatterService.GetProjectMerger(this.context, dataObject);
            }
            return this.FormatterService.GetProjectMerger(this.MainProject.ProjectContext, dataObject);
        }

        /// <summary>
        /// Create a project merger for this paste operation.
        /// </summary>
        /// <returns>Returns an instance of a project merger interface or null.</returns>
        protected IProjectMerger GetClipboardMerger()
        {
            IProjectMerger merger = null;
            if (this.FormatterService != null && this.MainProject != null && this.MainProject.ProjectContext != null)
            {
                merger = this.FormatterService.GetProjectMerger(this.MainProject.ProjectContext);
                // This merger reads the live clipboard instead of a given data object.
                merger.AttachToClipboard();
            }
            return merger;
        }

        /// <summary>
        /// Gets the main project name service.
        /// </summary>
        protected INameService ProjectNameService
        {
            get
            {
                if (this.MainProject != null && this.MainProject.ProjectContext != null)
                {
                    return this.MainProject.ProjectContext.GetService(typeof(INameService)) as INameService;
                }
                return null;
            }
        }

        /// <summary>
        /// Determines if a text can be multiline.
        /// </summary>
        /// <param name="text">The text to be examined.</param>
        /// <returns>true if text contains new lines, otherwise false</returns>
        protected bool IsMultilineText(string text)
        {
            bool multiLine = false;
            if (text != null)
            {
                // Only '\n' is tested, so "\r\n" also counts as multiline but a lone '\r' does
                // not.
                multiLine = text.IndexOf('\n') >= 0;
            }
            return multiLine;
        }

        /// <summary>
        /// Determines if a text container allows multiline text.
        /// First of all tests if target hmiobject is able to text. If the hmiobject is no text object,
        /// tests the property descriptor. A multiline property descriptor will return true.
        /// </summary>
        /// <param name="refObject">Reference to target hmiobject.</param>
        /// <param name="pd">Propertydescriptor containing potentially the multiline information.</param>
        /// <returns>true, if targethmiobject or propertydescriptor allow multiline text, otherwise false</returns>
        protected virtual bool IsMultilineTextPasteAllowed(object refObject, PropertyDescriptor pd)
        {
            // A TextObjectProperties attribute decides first. Without one, a property that accepts
            // text objects allows multiline.
            BoolOrUndefined defined = BoolOrUndefined.Undefined;
            if (pd != null)
            {
                AttributeCollection attributes = pd.Attributes;
                if (attributes != null)
                {
                    for (int i = 0; i < attributes.Count; i++)
                    {
                        TextObjectPropertiesAttribute multi = attributes[i] as TextObjectPropertiesAttribute;
                        if (multi != null)
                        {
                            defined = multi.IsMultiline ? BoolOrUndefined.True : BoolOrUndefined.False;
                            break;
                        }
                    }
                }
            }


            if (BoolOrUndefined.Undefined == defined)
            {
                // pd is used here without the null check made above.
                defined = ApplicableTypesSimplifier.IsApplicableType(refObject as IHmiObject, pd.Name, TypeResolver.TextObject.FullName) ? BoolOrUndefined.True : BoolOrUndefined.False;
            }
            return BoolOrUndefined.True == defined;
        }

        /// <summary>
        /// Pastes a string in an area.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="dataString"></param>
        /// <param name="cellArea"></param>
        protected virtual void PasteStringInArea(IGrid grid, string dataString, AreaDescription cellArea)
        {
            try
            {
                PropertyDescriptor pd = GetPropertyDescriptor(grid, cellArea);
                object refObject = GetReferringObject(grid, cellArea);
                object val = GetPropertyValue(grid, cellArea);
                if (pd != null && refObject != null)
                {
                    CellDescription cellDescription = GetCellDescription(grid, cellArea);
                    if (cellDescription != null && cellDescription.CellRestriction != CellDescription.CellRestrictions.ReadOnly &&
                        !this.IsReadOnly(refObject, cellArea.ColumnIdentifiers[0]))
                    {
                        if (IsMultilineText(dataString) && !IsMultilineTextPasteAllowed(refObject, pd))
                        {
                            // Targets that are not multiline receive the text with its line breaks
                            // replaced by spaces.
                            dataString = FormattedTextUtils.ReplaceNewlineBySpace(dataString);
                        }
                        // A null conversion result leaves the value unchanged instead of clearing
                        // it.
                        object localVal = GetTypeConvertFromString(grid, dataString, cellArea);
                        if (localVal != null)
                        {
                            pd.SetValue(refObject, localVal);
                        }
                    }
                }
            }
            catch (SystemException se)
            {
                ErrorService.AddMessageToLogFile(this, se);
            }
        }

        /// <summary>
        /// Returns the expected type of hmiobject storred in this HmiObjects instance.
        /// The HmiObjects instance might be a folder rapper. In this case the folders type
        /// will returned.
        /// </summary>
        protected Type HmiTypeManaged
        {
            get
            {
                Type retVal = null;
                // For a folder parent, the folder's source type is the managed type. Otherwise the
                // manager's type is used.
                if (Parent.HmiType == TypeResolver.Folder)
                {
                    // manager is dereferenced here without a null check.
                    IHmiFolder folder = Parent.GetHmiObject(manager.Context) as IHmiFolder;
                    if (folder != null)
                    {
                        retVal = folder.SourceHmiType;
                    }
                }
                else if (manager != null)
                {
                    retVal = manager.HmiType;
                }
                return retVal;
            }
        }


        /// <summary>
        /// Checks the columns for the hmiobjecthandle
        /// <remarks>This is used for deciding on the Columns to be practically treated as HmiObjectColumn</remarks>
        /// </summary>
        /// <param name="grid">Current grid</param>
        /// <param name="areaSelection">selection, containing either column, row or a cell</param>
        /// <returns>true if all cell are HmiObjectHandles,otherwise false</returns>
        protected bool CheckSelectedCellsForHmiObjectHandle(IGrid grid, AreaDescription areaSelection)
        {
            foreach (String colId in areaSelection.ColumnIdentifiers)
            {
                foreach (object rowId in (object[])areaSelection.RowIdentifiers)
                {
                    AreaDescription cellArea = new AreaDescription(new String[] { colId }, new object[] { rowId });
                    if (!(GetPropertyValue(grid, cellArea) is HmiObjectHandle))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Checks if a selection is a cell.
        /// </summary>
        protected bool IsCommandForCellArea(object sender, CommandArgs commandArgs)
        {
            bool retVal = false;
            if (this.targetSelection != null && this.targetSelection.IsSingleCellSelectionArea)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Checks if a selection is a row.
        /// </summary>
        protected bool IsCommandForRowArea(object sender, CommandArgs commandArgs)
        {
            bool retVal = false;
            // A row selection is one whose selected rows span the grid's columns. targetGrid must
            // be set whenever targetSelection is not null.
            if (this.targetSelection != null && this.targetSelection.IsMultiRowsSelected(this.targetGrid.Columns))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Checks if a selection is a multi area selection.
        /// </summary>
        protected bool IsCommandForMultiArea(object sender, CommandArgs commandArgs)
        {
            bool retVal = false;
            // A multi-area selection is anything that is neither a single cell nor a row
            // selection.
            if (this.targetSelection != null && !this.IsCommandForCellArea(sender, commandArgs) && !this.IsCommandForRowArea(sender, commandArgs))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Checks if an area is readonly by requesting readonlyness from the IPropertyAccess and not by checking the cellrestrictions.
        /// </summary>
        /// <param name="refObject">Referring object.</param>
        /// <param name="propertyName">Name of the property of the area.</param>
        /// <returns></returns>
        protected virtual bool IsReadOnly(object refObject, String propertyName, ReadOnlyScenario scenario = ReadOnlyScenario.Normal)
        {
            // The ReadOnlyScenario parameter is not used here. It is there for overrides.
            bool result = false;
            IPropertyAccess pa = refObject as IPropertyAccess;
            if (pa != null)
            {
                result = pa.IsReadonly(propertyName);
            }
            return result;
        }

        /// <summary>
        /// Checks if an area is valid to be pasted.
        /// </summary>
        protected static bool IsValid(object refObject, String propertyName, object testValue)
        {
            // Objects without IPropertyValid (which checks a value before it is set) always
            // count as valid.
            bool valid = true;
            IPropertyValid pa = refObject as IPropertyValid;
            if (pa != null)
            {
                valid = pa.IsValid(propertyName, testValue);
            }
            return valid;
        }

        /// <summary>
        /// Checks if an area is valid to be pasted.
        /// </summary>
        protected static bool IsValid(object refObject, String propertyName, object testValue, ValidationScenario scenario)
        {
            bool valid = true;
            IPropertyValid pa = refObject as IPropertyValid;
            if (pa != null)
            {
                MultiLanguageStringData errors;
                // The error messages from validation are discarded; only the result is used.
                valid = pa.IsValid(propertyName, testValue, out errors, scenario);
            }
            return valid;
        }

        /// <summary>
        /// Tries to find a proper type converter
        /// </summary>
        /// <param name="grid">The grid containing the objects.</param>
        /// <param name="valueString">A value in form of a string</param>
        /// <param name="cellArea">The property descriptor for the value</param>
        /// <returns>An object convertable to the property.</returns>
        protected object GetTypeConvertFromString(IGrid grid, String valueString, AreaDescription cellArea)
        {
            object val = null;
            if (valueString != null)
            {
                PropertyDescriptor pd = GetPropertyDescriptor(grid, cellArea);
                if (pd != null)
                {
                    TypeConverter converter = pd.Converter;
                    ITypeDescriptorContext typeDescriptorContext = GetTypeDescriptorContext(grid, cellArea);
                    if (typeDescriptorContext != null)
                    {
                        if (converter != null && converter.CanConvertFrom(typeDescriptorContext, typeof(string)))
                        {
                            try
                            {
                                val = converter.ConvertFromString(typeDescriptorContext, null, valueString);
                            }
                            catch (OutOfMemoryException)
                            {
                                throw;
                            }
                            catch (StackOverflowException)
                            {
                                throw;
                            }
                            catch (Exception ex)
                            {
                                bool formatExceptionThrown = false;

                                // Only a FormatException somewhere in the inner-exception chain is
                                // treated as "not convertible" and gives null. Any other failure
                                // is rethrown.
                                for (Exception exception = ex; exception != null; exception = exception.InnerException)
                                {
                                    if (exception is FormatException)
                                    {
                                        formatExceptionThrown = true;
                                        break;
                                    }
                                }

                                if (!formatExceptionThrown)
                                {
                                    throw;
                                }
                            }
                        }
                        else if (pd.PropertyType != null && pd.PropertyType.IsAssignableFrom(typeof(string)))
                        {
                            val = valueString;
                        }
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Converts an value to its string or textual representation.
        /// </summary>
        /// <param name="grid">The grid containing the objects.</param>
        /// <param name="val">A value object.</param>
        /// <param name="cellArea">The property at the given cellArea.</param>
        /// <returns>A string representation of the value.</returns>
        protected String GetTypeConvertToString(IGrid grid, object val, AreaDescription cellArea)
        {
            String text = null;
            if (val != null)
            {
                PropertyDescriptor pd = GetPropertyDescriptor(grid, cellArea);
                if (pd != null)
                {
                    TypeConverter converter = pd.Converter;
                    ITypeDescriptorContext typeDescriptorContext = GetTypeDescriptorContext(grid, cellArea);
                    if (typeDescriptorContext != null)
                    {
                        if (converter != null && converter.CanConvertTo(typeDescriptorContext, typeof(string)))
                        {
                            text = converter.ConvertToString(typeDescriptorContext, val);
                        }
                        else if (typeof(string).IsAssignableFrom(val.GetType()))
                        {
                            text = val as String;
                        }
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Returns The TypeDescriptorContext for the specified cellArea.
        /// </summary>
        /// <param name="grid">The grid containing the objects.</param>
        /// <param name="cellArea">The cell area to be accessed.</param>
        /// <returns>a TypeDescriptor context for the cell in the given grid.</returns>
        protected ITypeDescriptorContext GetTypeDescriptorContext(IGrid grid, AreaDescription cellArea)
        {
            ITypeDescriptorContext typeDescriptorContext = null;
            ObjectAttribute attribute = GetObjectAttribute(grid, cellArea);
            if (attribute != null && attribute.ReferringObject != null && attribute.MemberName != null
                && attribute.MemberName != String.Empty)
            {
                typeDescriptorContext =
                    new UITypeAdapter(null, context, attribute.ReferringObject, attribute.MemberName);
            }
            return typeDescriptorContext;
        }

        /// <summary>
        /// Returns the property descriptor for the specified cellArea.
        /// </summary>
        /// <param name="grid">The grid containing the objects.</param>
        /// <param name="cellArea">The cell area to be accessed.</param>
        /// <returns>The property descriptor for the cell</returns>
        protected PropertyDescriptor GetPropertyDescriptor(IGrid grid, AreaDescription cellArea)
        {
            PropertyDescriptor propertyDescriptor = null;
            ObjectAttribute attribute = GetObjectAttribute(grid, cellArea);
            if (attribute != null && attribute.ReferringObject != null && attribute.MemberName != null
                && attribute.MemberName != String.Empty)
            {
                propertyDescriptor = TypeDescriptor.GetProperties(attribute.ReferringObject)[attribute.MemberName];
            }
            return propertyDescriptor;
        }

        /// <summary>
        /// Returns the 0,0 cell area.
        /// </summary>
        /// <returns></returns>
        protected AreaDescription GetCellArea()
        {
            AreaDescription area = null;
            if (targetSelection.Count > 0)
            {
                area = targetSelection[0];
            }

            // With no selected area, the default row columns are paired with the manager's
            // prototype as the row identifier.
            if (area == null && targetSelection.DefaultRowSelection != null && manager != null)
            {
                area = new AreaDescription(targetSelection.DefaultRowSelection.ColumnIdentifiers, new object[] { manager.GetHmiPrototype() });
            }

            return area;
        }

        /// <summary>
        /// Returns the nominal attributevalue for the specified cellArea.
        /// </summary>
        /// <param name="grid">The grid containing the objects.</param>
        /// <param name="cellArea">The cell area to be accessed.</param>
        /// <returns>The value associated with the HmiObject.</returns>
        protected object GetPropertyValue(IGrid grid, AreaDescription cellArea)
        {
            object val = null;
            ObjectAttribute attribute = GetObjectAttribute(grid, cellArea);
            if (attribute != null)
            {
                val = attribute.ReadAttribute();
            }
            return val;
        }

        /// <summary>
        /// Returns the celldescription for the specified cellArea.
        /// </summary>
        /// <param name="grid">The grid containing the objects.</param>
        /// <param name="cellArea">The cell area to be accessed.</param>
        /// <returns>The cell description for the given cell.</returns>
        protected CellDescription GetCellDescription(IGrid grid, AreaDescription cellArea)
        {
            CellDescription cellDescriptor = null;
            if (cellArea != null)
            {
                IAreaData areaData = grid.GridData.RetrieveAreaData(cellArea);
                if (areaData != null)
                {
                    // The first cell of the returned area is used, so cellArea is expected to be
                    // one cell.
                    cellDescriptor = areaData[areaData.ContainedArea.ColumnIdentifiers[0], areaData.ContainedArea.RowIdentifiers[0]];
                }
            }
            return cellDescriptor;
        }

        /// <summary>
        /// Returns the object attribute for the specified cellArea.
        /// </summary>
        /// <param name="grid">The grid containing the objects.</param>
        /// <param name="cellArea">The cell area to be accessed.</param>
        /// <returns>The ObjectAttribute for the given cell area.</returns>
        protected ObjectAttribute GetObjectAttribute(IGrid grid, AreaDescription cellArea)
        {
            ObjectAttribute attribute = null;
            CellDescription cellDescription = this.GetCellDescription(grid, cellArea);
            if (cellDescription != null)
            {
                attribute = cellDescription.Content;
            }
            return attribute;
        }

        /// <summary>
        /// Gets the referring object in the specified area.
        /// </summary>
        /// <param name="grid">The grid containing the objects.</param>
        /// <param name="cellArea">The cell area to be accessed.</param>
        /// <returns></returns>
        protected object GetReferringObject(IGrid grid, AreaDescription cellArea)
        {
            object referringObject = null;
            ObjectAttribute attribute = GetObjectAttribute(grid, cellArea);
            if (attribute != null)
            {
                referringObject = attribute.ReferringObject;
            }
            return referringObject;
        }


        protected ICommandTarget CommandTarget
        {
            get
            {
                if (context != null)
                {
                    // The command target is looked up by type name at run time, and it is null
                    // without a context.
                    Type t = TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Framework.CopyPasteCommandTarget", null);
                    return context.GetService(t) as ICommandTarget;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the prototype of the manager
        /// </summary>
        /// <remarks>The prototype in this special case is not the prototype of the handler, but a prototype of a sub item of the grid.
        /// In this only important project, this will be a prototype of an alarm class.</remarks>
        protected virtual Object PrototypeBody
        {
            get
            {
                IHmiObject hmiProto = null;
                if (manager != null)
                {
                    hmiProto = manager.GetHmiPrototype();
                }
                else
                {
                    HmiObjectViewData baseData = Body.GridData as HmiObjectViewData;
                    if (baseData != null && baseData.Collection != null && baseData.Collection.Manager != null)
                    {
                        hmiProto = baseData.Collection.Manager.GetHmiPrototype();
                    }
                }
                return hmiProto;
            }
        }

        /// <summary>
        /// Update <see cref="IResource"/> and <see cref="IComponentResource">proxy code</see> for toolbar item.
        /// </summary>
        /// <param name="sender">resource to be updated</param>
        /// <param name="commandArgs">command arguments</param>
        /// <param name="enabled">true for enabled, false for disabled</param>
        public static void UpdateUiElements(object sender, CommandArgs commandArgs, bool enabled)
        {
            IResource resToBeModified = sender as IResource;
            if (resToBeModified != null)
            {
                resToBeModified.Enabled = enabled;
            }
        }

        /// <summary>
        /// Update the item's caption and icon
        /// </summary>
        /// <param name="args">sender - menu item, commnd args</param>
        protected void UpdateUiNameAndIcon(object sender, CommandArgs commandArgs)
        {
            IMenuItemResource menuItem = sender as IMenuItemResource;
            if (menuItem != null && manager != null)
            {
                Type hmiType = manager.HmiType;
                if (hmiType != null)
                {
                    if (manager is IHmiObjectManagerResources)
                    {
                        string hmiName = ((IHmiObjectManagerResources)manager).HmiTypeName;
                        if (string.IsNullOrEmpty(hmiName))
                        {
                            hmiName = hmiType.Name;
                        }
                        // The caption is rebuilt from StoredText each time, so repeated updates do
                        // not format an already formatted text.
                        menuItem.Text = menuItem.StoredText;
                        // When the stored caption contains the placeholder {0}, the type name is
                        // inserted there. Otherwise the type name replaces the caption.
                        if (menuItem.Text.IndexOf("{0}") >= 0)
                        {
                            menuItem.Text = String.Format(menuItem.Text, hmiName);
                        }
                        else
                        {
                            menuItem.Text = hmiName;
                        }
                        System.Drawing.Icon icon = ((IHmiObjectManagerResources)manager).GetInstanceIcon();
                        if (icon != null)
                        {
                            menuItem.Icon = icon;
                        }
                    }
                }
            }
        }

        protected virtual void HookEvents()
        {
            if (context != null)
            {
                // Post-processing of a paste runs on the synchronous UI update event. Dispose must
                // unhook it, or the event keeps this instance alive.
                updateUIEvent = UIFreezeHandler.SynchronousUpdateUIEvent;
                if (updateUIEvent != null)
                {
                    updateUIEvent.Targets += new EventHandler(this.UpdateUI);
                }
            }
        }

        protected virtual void UnhookEvents()
        {
            if (updateUIEvent != null)
            {
                // Removing works with a new delegate because delegates for the same method and
                // target compare equal.
                updateUIEvent.Targets -= new EventHandler(this.UpdateUI);
                updateUIEvent = null;
            }
        }

        protected void UpdateUI(object sender, EventArgs args)
        {
            this.DoPostProcessing();
        }

        protected enum ReadOnlyScenario
        {
            Normal = 0,    // Normal set/get
            Delete = 1,    // getting for delete, state
        }

        private IEvent updateUIEvent;

        public virtual void Dispose()
        {
            UnhookEvents();
        }
    }
        #endregion
        #endregion
}
