/*
 * Builds the column and row layout of a protection grid on top of ViewData. A caller constructs it
 * with a row count and a column count, which loads the localized header texts and creates a
 * file-based icon resource manager. The caller then calls InitializeColumnsAndRows to add the
 * header columns, a row-header column and the requested number of rows. The column count only
 * decides whether the failsafe column is added, while the row count drives the row loop.
 * InsertEmptyRow passes straight through to InsertRow, and it is virtual so that derived grids can
 * change how blank rows are added.
 */
using System;
using System.Collections;
using System.Resources;
using System.Globalization;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls.Grid.Internal;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    public class GridViewData : ViewData
    {
        #region Variables

        /// <summary>
        /// Created only by the two-argument constructor from the "icons" resource files in the
        /// current directory; the parameterless constructor leaves it null.
        /// </summary>
        private ResourceManager m_ResourceManager;

        private int m_Index;
        private long m_RowCount;
        private long m_ColumnCount;
        private bool m_SupportUITypeEditors;
        /// <summary>
        /// The header texts are looked up in DialogResource by key; they are assigned only by
        /// InitializeColumnHeaders, which only the two-argument constructor calls.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderProtection;
        private MultiLanguageString m_ColumnHeaderHMI;
        private MultiLanguageString m_ColumnHeaderReadBlocks;
        private MultiLanguageString m_ColumnHeaderWriteBlocks;
        private MultiLanguageString m_ColumnHeaderPassword;
        private MultiLanguageString m_ColumnHeaderConfirmation;
        private MultiLanguageString m_ColumnHeaderFailsafe;

        protected int Index
        {
            get
            {
                return m_Index;
            }

            set
            {
                m_Index = value;
            }
        }

        protected long RowCount
        {
            get
            {
                return m_RowCount;
            }

            set
            {
                m_RowCount = value;
            }
        }

        protected long ColumnCount
        {
            get
            {
                return m_ColumnCount;
            }

            set
            {
                m_ColumnCount = value;
            }
        }

        protected bool SupportUITypeEditors
        {
            get
            {
                return m_SupportUITypeEditors;
            }

            set
            {
                m_SupportUITypeEditors = value;
            }
        }

        protected System.Resources.ResourceManager ResourceManagerInstance
        {
            get
            {
                return m_ResourceManager;
            }
            set
            {
                m_ResourceManager = value;
            }
        }

        #endregion

        public GridViewData()
        {
        }

        private void InitializeColumnHeaders()
        {
            m_ColumnHeaderProtection = new MultiLanguageString("Column_Protection", typeof(DialogResource));
            m_ColumnHeaderHMI = new MultiLanguageString("Column_HMI", typeof(DialogResource));
            m_ColumnHeaderReadBlocks = new MultiLanguageString("Column_ReadBlocks", typeof(DialogResource));
            m_ColumnHeaderWriteBlocks = new MultiLanguageString("Column_WriteBlocks", typeof(DialogResource));
            m_ColumnHeaderPassword = new MultiLanguageString("Column_Password", typeof(DialogResource));
            m_ColumnHeaderConfirmation = new MultiLanguageString("Column_Confirmation", typeof(DialogResource));
            m_ColumnHeaderFailsafe = new MultiLanguageString("Column_Failsafe", typeof(DialogResource));
        }

        /// <summary>
        /// The headers are loaded first so that InitializeColumnsAndRows can later turn them into
        /// localized captions.
        /// </summary>
        public GridViewData(long rowCount, long columnCount)
        {
            InitializeColumnHeaders();
            m_RowCount = rowCount;
            m_ColumnCount = columnCount;

            // now initialize the resource manager
            m_ResourceManager = ResourceManager.CreateFileBasedResourceManager("icons", ".", null);

            // make sure resources are unloaded as soon as possible
            m_ResourceManager.ReleaseAllResources();
        }

        public virtual IAreaData InsertEmptyRow(object startingRowIdentifier, bool directionFlag, object newRowIdentifier, IList unaffectedColumns)
        {
            return InsertRow(startingRowIdentifier, directionFlag, newRowIdentifier, unaffectedColumns);
        }

        public virtual void InitializeColumnsAndRows()
        {
            // Captions are resolved to plain strings with the UI culture current at the moment the
            // columns are built, and those strings are what AddColumn receives.
            CultureInfo ci = CultureInfo.CurrentUICulture;

            AddColumn(m_ColumnHeaderProtection.ToString(ci), "Protection", null, 0);
            AddColumn(m_ColumnHeaderHMI.ToString(ci), "HMI", null, 0);
            AddColumn(m_ColumnHeaderReadBlocks.ToString(ci), "ReadBlocks", null, 0);
            AddColumn(m_ColumnHeaderWriteBlocks.ToString(ci), "WriteBlocks", null, 0);
            // A column count of exactly 6 drops the failsafe column, leaving Protection, HMI,
            // ReadBlocks, WriteBlocks, Password and Confirmation. Any other value, such as 7, puts
            // writeFailsafeBlocks between WriteBlocks and Password. The row-header column is added
            // in both cases.
            if(m_ColumnCount != 6)
            AddColumn(m_ColumnHeaderFailsafe.ToString(ci), "writeFailsafeBlocks", null, 0);
            AddColumn(m_ColumnHeaderPassword.ToString(ci), "Password", null, 0);
            AddColumn(m_ColumnHeaderConfirmation.ToString(ci), "Confirmation", null, 0);

            // Ensure that there is a column for the row header
            AddColumn("_rowheadercolumn_", "RowCaption", null, (int)ColumnTypes.RowheaderColumnType);

            // Rows are chained: the first insert is anchored on the area's top row, and each later
            // insert is anchored on the row inserted just before it. For example, RowCount = 3
            // runs three inserts, and zero or a negative count adds no rows.
            object currentRowIdentifier = AreaDescription.TopRow;
            for(int index=0; index < RowCount; index++)
            {
                // The first identifier in the insert result's contained area is the new row, and
                // it becomes the anchor for the next pass.
                currentRowIdentifier = ((object[])InsertRow(currentRowIdentifier, true, null, null).ContainedArea.RowIdentifiers)[0];
            }
        }
    }
}
