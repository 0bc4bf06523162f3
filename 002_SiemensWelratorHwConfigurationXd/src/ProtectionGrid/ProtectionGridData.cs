/*
 * Builds a protection grid with protection, read-block, write-block and password columns plus a
 * row caption column, and binds its cells to adapters held in a property container.
 * NcmDataBindingViewData inserts the rows, records each row's bound object against its
 * RowIdentifier, and chooses a painter or editor for each cell from the column identifier and row
 * number. NcmDataBindingObjectAttribute turns a row number and member name into a container key by
 * adding a per-member offset, reads through the adapter found under that key and raises the
 * container's change event after each write. ObjectAttributeFactory finds a row number only for
 * objects that InsertRow has already registered.
 */
using System;
using System.Collections;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    #region NcmDataBindingViewData

    class NcmDataBindingViewData : GridViewData
    {
        /// <summary>
        /// The protection texts and the confirmation header stay null until
        /// InitializeColumnEnumration runs, which CellDescriptionFactory calls first on every cell.
        /// </summary>
        private  MultiLanguageString m_ColumnProtectionFirst;
        private MultiLanguageString m_ColumnProtectionSecond;
        private MultiLanguageString m_ColumnProtectionFourth;
        /// <summary>
        /// Column identifiers that CellDescriptionFactory and the image helpers compare against to
        /// pick a cell's painter or editor.
        /// </summary>
        private const string s_ColumnHeaderProtection = "ColumnHeaderProtection";
        private const string s_ColumnHeaderReadBlocks = "ColumnHeaderReadBlocks";
        private const string s_ColumnHeaderWriteBlocks = "ColumnHeaderWriteBlocks";
        private const string s_ColumnHeaderPassword = "ColumnHeaderPassword";
        private  MultiLanguageString m_ColumnHeaderConfirmation;
        private IPropertyContainer m_PropertyContainer;
        /// <summary>
        /// Copy of the constructor's row count, handed to every NcmDataBindingObjectAttribute
        /// created by ObjectAttributeFactory.
        /// </summary>
        int m_Childcount;

        /// <summary>
        /// Maps the first entry of each row's cell list to that row's RowIdentifier, so
        /// ObjectAttributeFactory can recover a row number from a bound object; Hashtable.Add
        /// throws if the same object is registered twice.
        /// </summary>
        private Hashtable m_DataBindingHashTable = new Hashtable();

        #region Construction

        /// <summary>
        /// Standard constructor definition.
        /// Init member virables and create all columns and rows.
        /// </summary>
        //
        //
        //**************************************************
        public NcmDataBindingViewData(long rowCount, long columnCount,
            bool supportUITypeEditors, IPropertyContainer propertyContainer)
            : base(rowCount, columnCount)
        {
            this.m_PropertyContainer = propertyContainer;
            // The long row count is narrowed to int, so counts above int.MaxValue would not
            // survive the cast.
            m_Childcount =(int) rowCount;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Create all columns and insert the rows.
        /// </summary>
        //
        //
        //**************************************************
        public override void InitializeColumnsAndRows()
        {
            this.AddColumn(s_ColumnHeaderProtection, "Protection", null, 0);
            this.AddColumn(s_ColumnHeaderReadBlocks, "ReadBlocks", null, 0);
            this.AddColumn(s_ColumnHeaderWriteBlocks, "WriteBlocks", null, 0);
            this.AddColumn(s_ColumnHeaderPassword, "Password", null, 0);
            // Besides the four data columns, a row header column is added whose cells show the
            // RowCaption member.
            this.AddColumn("_rowheadercolumn_", "RowCaption", null, 1);

            // Insert the rows one at a time until we have the
            // correct number or rows (wish there were something easier)
            object bottomRowId = AreaDescription.TopRow;
            for (long i = 0; i < RowCount; i++)
                bottomRowId = ((object[])InsertRow(bottomRowId, true, null, null).ContainedArea.RowIdentifiers)[0];
        }

        public override IAreaData InsertRow(object startingRowIdentifier, bool directionFlag,
            object newRowIdentifier, IList unaffectedColumns)
        {
            // The header caption and the row identifier both use the current Index, which is only
            // incremented after the row is inserted, so caption and identifier always carry the
            // same number.
            RowHeaderObject headerObject = new RowHeaderObject(this.Index.ToString());
            RowIdentifier rowIdentifier = new RowIdentifier(this.Index);
            // The caller's newRowIdentifier and unaffectedColumns are ignored; the identifier
            // built from Index is passed instead, which is why RowCellAssoc can be looked up with
            // it right after.
            IAreaData iArea = base.InsertRow(startingRowIdentifier, directionFlag, rowIdentifier, null);
            ArrayList alist = (ArrayList)this.RowCellAssoc[rowIdentifier];
            alist.Add(rowIdentifier);
            alist.Add(headerObject);
            this.Index++;
            // Registration has to happen here, at insertion time, because ObjectAttributeFactory
            // can only find row numbers for objects stored in this table.
            m_DataBindingHashTable.Add(alist[0], rowIdentifier);   //refrenced object               
            return iArea;
        }
    
        /// <summary>
        /// Override this method to create another data type as needed.
        /// </summary>
        //
        //
        //**************************************************
        public override ObjectAttribute ObjectAttributeFactory(Object refferedObject, string member)
        {
            // An object not found in the table keeps -1, which reaches the attribute as the string
            // "-1" rather than an empty row index.
            int rowNum = -1;

            if (m_DataBindingHashTable != null && m_DataBindingHashTable.Count > 0)
            {
                if (m_DataBindingHashTable.Contains(refferedObject))
                    rowNum = ((RowIdentifier)m_DataBindingHashTable[refferedObject]).RowIdentifierData;
            }
            return new NcmDataBindingObjectAttribute(refferedObject, member, m_PropertyContainer, rowNum.ToString()) { ChildCount = m_Childcount };
        }

        #endregion

        #region private methods
       
            /// <summary>
            /// Set default settings for Protection Cell
            /// </summary>
            /// <param name="cellDescrip">Cell Description</param>
            /// <param name="rowno">row Index</param>
        private void SetDefaultSettingsForProtectionCell(CellDescription cellDescrip,int rowno)
        {
            // Every protection cell becomes a radio button; row 0, 1 and 2 each get their own
            // caption text, and rows past 2 keep the painter without a caption.
            cellDescrip.CellPainter = new RadioButtonCellPainter();

            if (rowno == 0)
            {
                SetCellTextAndImage(cellDescrip, m_ColumnProtectionFirst, null);
            }
            if (rowno == 1)
            {
                SetCellTextAndImage(cellDescrip, m_ColumnProtectionSecond, null);
            }
            if (rowno == 2)
            {
                SetCellTextAndImage(cellDescrip, m_ColumnProtectionFourth, null);
            }
        }

        /// <summary>
        /// Set cell text and image for Grid Cells
        /// </summary>
        /// <param name="cellDescription">Cell Description</param>
        /// <param name="cellText">Cell Text</param>
        /// <param name="icon">Cell icon</param>
        private void SetCellTextAndImage(CellDescription cellDescription, MultiLanguageString cellText, Icon icon)
        { 
            RadioButtonCellPainter radioButtonPainter;
            //set the checked and unchecked state text here.
            radioButtonPainter = cellDescription.CellPainter as RadioButtonCellPainter;
            if (radioButtonPainter != null)
            {
                // The same text is used for both the checked and unchecked state, so the caption
                // does not change when the radio button is selected.
                radioButtonPainter.CheckedStateText = radioButtonPainter.UnCheckedStateText = cellText;
                if (icon != null)
                {
                    radioButtonPainter.LeftSideImage = icon;
                }
            }
        }

        /// <summary>
        /// Set Image for Read/Write Block Grid Cells
        /// </summary>
        /// <param name="cellDescrip">Cell Description</param>
        /// <param name="icon"><seealso cref="Icon"/>Icon to split with Cell Data</param>
        private void SetImage(CellDescription cellDescrip, Icon icon)
        { 
            ImageCellPainter cellPainter;
            // The helper only acts if the cell already has an ImageCellPainter; for any other
            // painter it does nothing.
            cellPainter = cellDescrip.CellPainter as ImageCellPainter;
            if (cellPainter != null)
            {
                cellPainter.LeftSideImage = icon;
                cellPainter.IconAlignment = Alignment.MiddleCenter;
            }
        }

        /// <summary>
        ///SetDefaultImage to Grid Block Cells
        /// </summary>
        /// <param name="cellDescrip">Cell Description</param>
        /// <param name="colIdent">Column Name string</param>
        /// <param name="rowno">Row no</param>
        private void SetDefaultImage(CellDescription cellDescrip, string colIdent, int rowno)
        { 
            // Both helpers are called for every cell, and each returns at once unless the column
            // identifier is its own, so at most one of them sets an image.
            SetImageForReadBlocks(colIdent, rowno, cellDescrip);
            SetImageForWriteBlocks(colIdent, rowno, cellDescrip);
        }

        /// <summary>
        /// SetImageForWriteBlocks
        /// </summary>
        /// <param name="colIdent">Column Name string</param>
        /// <param name="rowno">Row no</param>
        /// <param name="cellDescrip">Cell Description</param>
        private void SetImageForWriteBlocks(string colIdent, int rowno, CellDescription cellDescrip)
        {
            if (colIdent != s_ColumnHeaderWriteBlocks)
                return;

            // In the write-block column only row 0 gets the check icon, while the read-block
            // column marks rows 0 and 1.
            if (rowno == 0)
            {
                SetImage(cellDescrip, DialogResource.ICO_HWCN_ProtectionLevelCheck);
            }
        }

        /// <summary>
        /// SetImageForReadBlocks
        /// </summary>
        /// <param name="colIdent">Column Name string</param>
        /// <param name="rowno">Row no</param>
        /// <param name="cellDescrip">Cell Description</param>
        private void SetImageForReadBlocks(string colIdent, int rowno, CellDescription cellDescrip)
        {
            if (colIdent != s_ColumnHeaderReadBlocks)
                return;

            if (rowno == 0
                || rowno == 1)
            {
                SetImage(cellDescrip, DialogResource.ICO_HWCN_ProtectionLevelCheck);
            }
        }
        #endregion

        #region Instance Initialization
        public override CellDescription CellDescriptionFactory(ObjectAttribute objAttribute, ItemHashtable itemHash, string colIdent, object rowIdent)
        {
            // Runs before the column checks because the confirmation comparison below calls
            // ToString on m_ColumnHeaderConfirmation, which would be null without it.
            InitializeColumnEnumration();
            // The row identifier's Data holds the row number; it is unboxed to int, so any other
            // Data type would make this cast throw.
            int currentrow = (int)((RowIdentifier)rowIdent).Data;
            CellDescription cellDescrip = base.CellDescriptionFactory(objAttribute, itemHash, colIdent, rowIdent);
            if (colIdent == s_ColumnHeaderProtection)
            {
                //set the default cell type to radio button.
                cellDescrip.CellPainter = new RadioButtonCellPainter();
                SetDefaultSettingsForProtectionCell(cellDescrip, currentrow);             
                return cellDescrip;
            }
            else if (colIdent == s_ColumnHeaderPassword || colIdent == this.m_ColumnHeaderConfirmation.ToString())
            {
                // Password and confirmation cells mask their input.
                cellDescrip.CellEditor = new StringCellEditor();
                ((StringCellEditor)cellDescrip.CellEditor).PasswordChar = '*';
                return cellDescrip;
            }
            else if (colIdent == s_ColumnHeaderReadBlocks || colIdent == s_ColumnHeaderWriteBlocks)
            {
                //Set the Image for ReadBlocks and Writeblocks
                cellDescrip.CellPainter = new ImageCellPainter();
                ((ImageCellPainter)cellDescrip.CellPainter).ShowLeftArea = true;
                SetDefaultImage(cellDescrip, colIdent, currentrow);
                return cellDescrip;
            }
         
            // Cells of any other column, such as the row header column, keep the description
            // returned by the base factory.
            return cellDescrip;
        }

        private void InitializeColumnEnumration()
        {
            m_ColumnProtectionFirst = new MultiLanguageString(@"Column_Protection_first", typeof(DialogResource));
            m_ColumnProtectionSecond = new MultiLanguageString(@"Column_Protection_Second", typeof(DialogResource));
            m_ColumnProtectionFourth = new MultiLanguageString(@"Column_Protection_fourth", typeof(DialogResource));
            m_ColumnHeaderConfirmation = new MultiLanguageString(@"Column_Confirmation", typeof(DialogResource));
        }
        #endregion
    }
    #endregion

    #region NcmDataBindingObjectAttribute

    /// <summary>ObjectAttribute for NCM</summary>
    /// <remarks>Maps the grid cells to the adapters of the property container</remarks>
    public class NcmDataBindingObjectAttribute : ObjectAttribute
    {
        /// <summary>
        /// Resolved lazily in the PropertyAdapter getter from the member name and row index, and
        /// reused once it is non-null.
        /// </summary>
        private IPropertyAdapter m_PropertyAdapter;
        private IPropertyContainer m_PropertyContainer;
        /// <summary>
        /// Holds the row number at first; once an adapter is resolved for an offset member it is
        /// overwritten with the container key, and WriteAttribute sends that key to the change
        /// event.
        /// </summary>
        private string m_RowIndex;
        
        /// <summary>
        /// Get and set child count of grid control for selecting the checkbox
        ///in memberset
        /// </summary>
        //
        //
        //**************************************************
        private int m_ChildCount;
        public int ChildCount
        {
            get
            {
                return this.m_ChildCount;
            }
            set
            {
                this.m_ChildCount=value;
            }
        }
         
        public NcmDataBindingObjectAttribute(object obj, string name, IPropertyContainer propertyContainer, string rowIndex)
            : base(obj, name)
        {
            m_PropertyContainer = propertyContainer;
            m_RowIndex = rowIndex;
        }

        public NcmDataBindingObjectAttribute(object obj, string name, IPropertyContainer propertyContainer, string rowIndex, string splitTag)
            : base(obj, name)
        {
            m_PropertyContainer = propertyContainer;
            m_RowIndex = rowIndex;
        }

        /// <summary>
        /// Only the child count is set here; with no container or row index the PropertyAdapter
        /// getter returns null unless one is assigned, so reads fall back to the base
        /// implementation.
        /// </summary>
        public NcmDataBindingObjectAttribute(long childNo)
        {
            m_ChildCount = (int)childNo;
        }

        public override IPropertyAdapter PropertyAdapter
        {
            get
            {
                if (m_PropertyAdapter == null
                    && !string.IsNullOrEmpty(m_RowIndex)
                    && m_PropertyContainer != null)
                {
                    // The container key is the row number plus a member offset: Protection adds 0,
                    // ReadBlocks 3, WriteBlocks 6, Password 9 and Confirmation 11; for example,
                    // row 1 of ReadBlocks gives 3 + 1 = 4, so key "4". Int16.Parse throws if the
                    // row index is not a number in the Int16 range.
                    if (MemberName == "Protection")
                    {
                        m_PropertyAdapter = m_PropertyContainer[m_RowIndex];
                    }
                    if (MemberName == "ReadBlocks")
                    {
                        int index;
                        index = 3 + Int16.Parse(m_RowIndex);
                        m_RowIndex = index.ToString();
                        m_PropertyAdapter = m_PropertyContainer[m_RowIndex];
                    }
                    if (MemberName == "WriteBlocks")
                    {
                        int index;
                        index = 6 + Int16.Parse(m_RowIndex);
                        m_RowIndex = index.ToString();
                        m_PropertyAdapter = m_PropertyContainer[m_RowIndex];
                    }

                    if (MemberName == "Password")
                    {
                        int idx;
                        idx = 9 + Int16.Parse(m_RowIndex);
                        m_RowIndex = idx.ToString();
                        m_PropertyAdapter = m_PropertyContainer[m_RowIndex];
                    }
                    if (MemberName == "Confirmation")
                    {
                        int idx;
                        idx = 11 + Int16.Parse(m_RowIndex);
                        m_RowIndex = idx.ToString();
                        m_PropertyAdapter = m_PropertyContainer[m_RowIndex];
                    }
                }
                // Any other member name, or a missing container or row index, leaves the adapter
                // null.
                return m_PropertyAdapter;
            }
            set
            {
                m_PropertyAdapter = value;
            }
        }

        public override object ReadAttribute()
        {
            // Without an adapter the value is read from the base object attribute instead of the
            // container.
            if (PropertyAdapter == null)
            {
                return base.ReadAttribute();
            }
            //Read the attribute of a property. 
            //Return Enumerated type that contains property Value.
            return PropertyAdapter.PropertyValue;
        }

        public override void WriteAttribute(object obj)
        {
            // The base write happens first, and the change event follows only when an adapter
            // exists; the PropertyAdapter read in the condition also turns m_RowIndex into the
            // container key before it is parsed below.
            base.WriteAttribute(obj);
            if (PropertyAdapter != null)
            {
                // The container must be a PropertyContainer at run time; otherwise the as-cast
                // gives null and the OnObjectChanged call throws.
                ObjectChangedEventArgsForAdapter objChanged = new ObjectChangedEventArgsForAdapter(
                    int.Parse(m_RowIndex), obj, this.PropertyAdapter);
                (m_PropertyContainer as PropertyContainer).OnObjectChanged(objChanged);
            }
        }
    }
    #endregion
}
