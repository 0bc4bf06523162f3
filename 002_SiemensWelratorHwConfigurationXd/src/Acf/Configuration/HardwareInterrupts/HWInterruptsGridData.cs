using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using OnlineHelp = Siemens.Automation.OnlineHelp;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Configuration.HardwareInterrupts
{
    /// <summary>
    /// grid data collection for hardware interrupts
    /// </summary>
    internal class HWInterruptsGridData : ViewData
    {
        #region Private Consts

        /// <summary>
        /// Column identifiers stored with each data column; the display key used by the Grid's
        /// columns is the localised header text instead.
        /// </summary>
        private const string ColumnHwInterruptsSlaveName = "SlaveName";
        private const string ColumnHwInterruptsProfibusAddress = "ProfibusAddress";
        private const string ColumnHwInterruptsSlaveSelected = "SlaveSelected";

        /// <summary>
        /// Help topic ids resolved through c_ToolTipResolveString, e.g. "7271" gives
        /// "oh-hlp:CTSimNetPC/7271".
        /// </summary>
        private const string s_HelpIdSelected = "7271";
        private const string s_HelpIdName = "7272";
        private const string c_ToolTipResolveString = "oh-hlp:CTSimNetPC/{0}";

        #endregion Private Consts

        #region Private Fields

        private IList<HWInterruptsGridItem> m_GridItems;
        private OnlineHelp.ITipInfoProvider m_TipInfoProvider;
        private HWInterruptsWorker m_HwInterruptsWorker;
        /// <summary>
        /// Static, so it is shared by every instance; Create overwrites it before the constructor
        /// runs, and AddColumns reads it during CreateGrid, so the last Create call decides the
        /// read-only state.
        /// </summary>
        private static bool m_OpcServerUsed;
        private MultiLanguageString m_FirstColumnHeader;
        private MultiLanguageString m_SecondColumnHeader;
        private MultiLanguageString m_ProfibusAddressColumnHeader;
        
        #endregion Private Fields

        #region Private Properties
        internal Grid Grid { get; set; }

        #endregion Private Properties

        #region Private Ctros
        /// <summary>
        /// Constructor. Called by Factory method Create()
        /// </summary>
        /// <param name="hwInterruptsWorker"></param>
        private HWInterruptsGridData(HWInterruptsWorker hwInterruptsWorker)
        {
            m_HwInterruptsWorker = hwInterruptsWorker;
            m_TipInfoProvider = OnlineHelp.TipInfoProviderFactory.Create();
            m_FirstColumnHeader = new MultiLanguageString("Header_HwInterrupts_FirstColumn", typeof(DialogResource));
            m_SecondColumnHeader = new MultiLanguageString("Header_HwInterrupts_SecondColumn", typeof(DialogResource));
            m_ProfibusAddressColumnHeader = new MultiLanguageString("Header_HwInterrupts_Profibus_Address", typeof(DialogResource));

            m_GridItems = new List<HWInterruptsGridItem>();
            var grid = new Grid();
            // The grid is created before Create calls CreateGrid, which depends on Grid.Body,
            // ColumnHeader and RowHeader being present.
            grid.Create(null);
            Grid = grid;
        }
        #endregion Private Ctros

        #region Factory method

        /// <summary>
        /// Factory method to create a new HWInterruptsGridData
        /// </summary>
        /// <param name="hwInterruptsWorker"></param>
        /// <param name="isOpcServerUsed">true if the OPC server is used</param>
        /// <returns>a new instance of this class</returns>
        internal static HWInterruptsGridData Create(HWInterruptsWorker hwInterruptsWorker, bool isOpcServerUsed)
        {
            if (hwInterruptsWorker == null)
            {
                throw new ArgumentNullException("hwInterruptsWorker");
            }
            // Must be set before CreateGrid runs, because AddColumns uses it to decide whether the
            // tick column is read-only.
            m_OpcServerUsed = isOpcServerUsed;
            HWInterruptsGridData gridData = new HWInterruptsGridData(hwInterruptsWorker);

            gridData.CreateGrid();

            return gridData;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// inserts a new GridItem into the Grid
        /// </summary>
        /// <param name="data">the item to be inserted</param>
        /// <param name="startingRowIdentifier">this row the new one will be inserted before/after</param>
        /// <param name="directionFlag">insert before/ after the given row</param>
        /// <returns></returns>
        internal object InsertRow(HWInterruptsGridItem data, object startingRowIdentifier, bool directionFlag)
        {
            if (data == null)
            {
                return null;
            }

            // The base InsertRow registers an empty cell list under data.RowIdent, and Refresh and
            // the grid read from that list afterwards.
            InsertRow(startingRowIdentifier, directionFlag, data.RowIdent, null);
            ArrayList row = (ArrayList)RowCellAssoc[data.RowIdent];
            // Order matters: index 0 must hold the item, since Refresh casts element 0 back to
            // HWInterruptsGridItem.
            row.Add(data);
            row.Add(new RowHeaderObject(data.RowHeader));

            return data.RowIdent;
        }

        /// <summary>
        /// Rebuild available slaves
        /// </summary>
        internal void Refresh()
        {
            // Row ids are collected first and deleted afterwards, so RowCellAssoc is not changed
            // while it is being enumerated.
            List<object> ids = new List<object>();
            foreach (DictionaryEntry de in RowCellAssoc)
            {
                HWInterruptsGridItem data = (HWInterruptsGridItem)((ArrayList)de.Value)[0];
                ids.Add(data.RowIdent);
            }
            object[] rowIds = new object[ids.Count];
            ids.CopyTo(rowIds);

            // Layout stays suspended until Rebuild has run, so the grid never paints the emptied
            // state between delete and re-add.
            this.Grid.SuspendLayout();
            this.DeleteRows(rowIds);

            // AddRows only fills when GetRowCount() is below 1, so the DeleteRows call above must
            // run first or nothing would be reloaded.
            this.AddRows();

            this.Grid.Body.Rebuild();
            this.Grid.ResumeLayout();
        }

        /// <summary>
        /// Set column "SlaveSelected" to new state 
        /// </summary>
        /// <param name="readOnly">new state</param>
        public void SetGridColumnReadOnly(bool readOnly)
        {
            if (this.Grid.Body != null)
            {
                // Columns are keyed by the localised header text, so this lookup has to use the
                // same ToString() as AddColumns.
                Column col = this.Grid.Body.Columns[m_FirstColumnHeader.ToString()];
                if (col != null)
                {
                    col.ReadOnly = readOnly;
                }
            }
        }
        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// creates a new grid with the given columns and rows
        /// </summary>
        private void CreateGrid()
        {
            // Subscribed before anything else so the grid gets its cleanup even if later setup
            // steps throw.
            Grid.Disposed += GridDisposed;
            AddColumns();
            AddRows();
            // The data is attached after columns and rows exist, so the body binds to complete
            // content.
            Grid.Body.GridData = this;
            Grid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += OnToolTipRequest;
            Grid.Body.ToolTipManager.ToolTipInfoRequest += OnToolTipRequest;

            IToolTipNotifications<ToolTipInfoEventArgs> toolTipNotifications =
                Grid.ColumnHeader.ToolTipManager as IToolTipNotifications<ToolTipInfoEventArgs>;
            // The same provider is registered on both the header and body tooltip managers, so
            // both areas resolve help tips.
            m_TipInfoProvider.Register(toolTipNotifications);
            toolTipNotifications = Grid.Body.ToolTipManager as IToolTipNotifications<ToolTipInfoEventArgs>;
            m_TipInfoProvider.Register(toolTipNotifications);

            CustomiseGrid();
            // Runs after CustomiseGrid, so the grid applies the final layout settings.
            Grid.DoOperation();
        }

        /// <summary>
        /// customises the grid settings
        /// </summary>
        private void CustomiseGrid()
        {
            Grid.ColumnHeader.AllowColumnResize = true;

            // hide the normal input row
            Grid.Body.GridLayout.DefaultInputRow = false;
            // move the vertical scrollbar resp the horizontal to the grid margin to get rid of the empty space
            Grid.Body.GridLayout.WholeHorizontalRoom = true;
            // no scrollbar if not needed
            Grid.ScrollMode = ScrollMode.Auto;
            // remove the focus rectangle in the row header. NOTE: grid's default row header selection colour is grey and is based on SystemColors.MenuHighlight
            Grid.RowHeader.SelectionManager.SelectionMode = SelectionMode.FullRow;
        }

        /// <summary>
        /// Handler for ToolipInfoRequest
        /// </summary>
        /// <param name="sender">origin of the event</param>
        /// <param name="e">event arguments</param>
        private void OnToolTipRequest(object sender, GridToolTipInfoEventArgs e)
        {
            ToolTipInfo tipInfo = new ToolTipInfo();
            // A cell's ColumnIdentifier holds the localised header text, which is why it is
            // compared to the header strings.
            string header = e.Cell.ColumnIdentifier;
            TipInfo messageText;

            if (header == m_FirstColumnHeader.ToString())
            {
                // The TryResolve result is not checked; if resolution fails, messageText is
                // whatever the provider returns through the out parameter.
                m_TipInfoProvider.TryResolve(string.Format(c_ToolTipResolveString, s_HelpIdSelected), null, out messageText);
                tipInfo.CascadedTipInfo = messageText;
                tipInfo.ToolTipStandardText = m_FirstColumnHeader;
            }
            else if (header == m_SecondColumnHeader.ToString())
            {
                m_TipInfoProvider.TryResolve(string.Format(c_ToolTipResolveString, s_HelpIdName), null, out messageText);
                tipInfo.CascadedTipInfo = messageText;
                tipInfo.ToolTipStandardText = m_SecondColumnHeader;
            }
            else
            {
                // The address column and any other column get no tooltip, and the event arguments
                // stay unchanged.
                return;
            }

            e.ToolTipText = tipInfo.ToolTipStandardText;
            e.FixedFormattedTipInfo = tipInfo.CascadedTipInfo;
        }

        /// <summary>
        /// Handler for DISPOSED event of the grid
        /// called if the grid is disposed.
        /// </summary>
        private void GridDisposed(object sender, EventArgs e)
        {
            Grid.Dispose();
        }

        /// <summary>
        /// adds the columns of the grid data grid
        /// </summary>
        private void AddColumns()
        {
            // checkbox
            Grid.Body.AddColumn(new CheckBoxCellPainter(), null, m_FirstColumnHeader);
            // Width is in pixels; the address column below is given 150 and the name column keeps
            // its default width.
            Grid.Body.Columns[m_FirstColumnHeader.ToString()].Width = 130;

            // If the OPC server is not used the checkbox is deactivated.
            Grid.Body.Columns[m_FirstColumnHeader.ToString()].ReadOnly = !m_OpcServerUsed;

            Grid.Body.AddColumn(new StringCellPainter(), new StringCellEditor(), m_ProfibusAddressColumnHeader);
            Grid.Body.Columns[m_ProfibusAddressColumnHeader.ToString()].Width = 150;
            Grid.Body.Columns[m_ProfibusAddressColumnHeader.ToString()].ReadOnly = true;

            // Name
            Grid.Body.AddColumn(new StringCellPainter(), new StringCellEditor(), m_SecondColumnHeader);
            Grid.Body.Columns[m_SecondColumnHeader.ToString()].ReadOnly = true;

            // add rows
            AddRows();

            // Data columns are added only once, so a repeated call does not duplicate them; the
            // last entry with flag 1 is the row header column.
            if (GetColumnCount() < 1)
            {
                AddColumn(m_FirstColumnHeader.ToString(), ColumnHwInterruptsSlaveSelected, null, 0);
                AddColumn(m_ProfibusAddressColumnHeader.ToString(), ColumnHwInterruptsProfibusAddress, null, 0);
                AddColumn(m_SecondColumnHeader.ToString(), ColumnHwInterruptsSlaveName, null, 0);
                AddColumn("_rowheadercolumn_", "RowCaption", null, 1);
            }
        }

        /// <summary>
        /// Add available slaves as hw interrupt events to the grid
        /// </summary>
        private void AddRows()
        {
            // The slaves are fetched even when rows already exist and the loop below is skipped.
            IConfigObjectCollection slaves = m_HwInterruptsWorker.GetAllSlaves();

            if (GetRowCount() < 1)
            {
                m_GridItems.Clear();

                object result;
                AttributeAccessCode accessCode = new AttributeAccessCode();
                foreach (IConfigBase configObject in slaves)
                {
                    // The access code is reused, so it is reset before each read to keep one
                    // slave's result out of the next.
                    accessCode.Reset();
                    string name = configObject.AttributeAccess.GetAnyAttribute("Name", accessCode, string.Empty);
                    var hwInterruptItem = new HWInterruptsGridItem(m_HwInterruptsWorker);
                    // The address is read from the node one navigation level from the slave.
                    hwInterruptItem.ProfibusAddress = AttributeUtilities.GetNodePBMpiAddress(NavigationUtilities.GetNode(configObject, 1)).ToString();
                    hwInterruptItem.SlaveName = name;
                    hwInterruptItem.UsedSlave = configObject.ConfigObject;
                    if (m_HwInterruptsWorker.CheckHWInterruptsLink(configObject))
                    {
                        // The initial state comes from existing links and is set without a
                        // command, so loading the grid creates no undo entries and no link
                        // changes.
                        hwInterruptItem.SetValueWithoutCommand(true);
                    }

                    // The item is its own RowIdent, so the new row is placed relative to itself.
                    result = InsertRow(hwInterruptItem, hwInterruptItem.RowIdent, true);
                    m_GridItems.Add(result as HWInterruptsGridItem);
                }
            }
        }
        #endregion Private Methods
    }
}
