using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.OnlineHelp;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.HwConfiguration.Basics.Basics;

using Siemens.Welrator.Safety.Hwcn.UI.Resources;
using ICell = Siemens.Automation.UI.Controls.Grid.ICell;
using UsedImplicitlyAttribute = global::Siemens.Welrator.Safety.Interface.InternalQuality.Annotations.UsedImplicitlyAttribute;



namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common
{
    /// <summary>
    /// Base class for all events' grid's data
    /// </summary>
    internal abstract class BaseGridData : ViewData
    {
        #region members

        #region Fields

        /// <summary>
        /// Key looked up in m_HelpLinks when a column identifier has no entry of its own, so it
        /// supplies the fallback tooltip for every other column.
        /// </summary>
        private const string DefColumnKey = "_default_";

        /// <summary>
        /// Separates a help-link value into two parts: index 0 is the tip-info key resolved by
        /// TipInfoProvider, index 1 is the resource name used for the standard tooltip text.
        /// </summary>
        private const char DefSeparator = ';';

        /// <summary>
        /// Provider of tool tip information
        /// </summary>
        private ITipInfoProvider m_TipInfoProvider;

        /// <summary>
        /// Maps a column identifier to a "tipKey;resourceName" string. A column with no entry falls
        /// back to the DefColumnKey entry, and a column with neither gets no tooltip.
        /// </summary>
        protected readonly IDictionary<string, string> m_HelpLinks;

        #endregion Fields

        #region Properties
        protected readonly IGrid m_RelatedGrid;

        /// <summary>
        /// Gets the tip information provider.
        /// </summary>
        /// <value>The tip information provider.</value>
        protected ITipInfoProvider TipInfoProvider
        {
            get
            {
                // Created lazily on first use, so RegisterGridEvents is what normally triggers
                // creation during CreateGrid.
                return m_TipInfoProvider ?? (m_TipInfoProvider = TipInfoProviderFactory.Create());
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseGridData"/> class.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <exception cref="ArgumentNullException"> When any required component was not provided.</exception>
        protected BaseGridData(IGrid grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }

            m_RelatedGrid = grid;

            m_HelpLinks = new Dictionary<string, string>();
        }

        #endregion

        #region Events
        /// <summary>
        /// Occurs when selection has been changed.
        /// </summary>
        public event SelectedEventHandler SelectionChanged;
        #endregion Events

        #endregion

        #region Methods

        #region Public Members

        /// <summary>
        /// Create Grid column and rows
        /// </summary>
        /// <exception cref="ArgumentNullException"><c>ArgumentNullException</c>.</exception>
        public virtual void CreateGrid()
        {
            // The order matters: columns must exist before rows are added, and the grid data is
            // attached only after both are filled. Events are registered last, so no selection or
            // tooltip handlers fire while rows are being built.
            m_RelatedGrid.Create();

            AddColumns();

            AddRows();

            m_RelatedGrid.Body.GridData = this;
            
            CustomizeGrid();

            RegisterGridEvents();

            FinishInitialization();
        }

        /// <summary>
        /// Clears all references to tool tip links.
        /// </summary>
        [UsedImplicitly]
        public void ClearToolTips()
        {
            m_HelpLinks.Clear();
        }

        #endregion

        #region Protected Members


        protected abstract void AddColumns();
        protected abstract void AddRows();
        #region BaseGridData Overrides

        /// <summary>
        /// Inserts the row
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="startingRowIdentifier">The row identifier.</param>
        /// <param name="directionFlag">if set to <c>true</c> [flag indicating if row should be added after cell with <c>startingRowIdentifier</c> is true]</param>
        /// <returns>Row datum object.</returns>
        protected virtual object InsertRow(IBaseGridDataItem data, object startingRowIdentifier, bool directionFlag)
        {
            // The base call creates the RowCellAssoc entry keyed by data.DataItem, and the cast on
            // the next line depends on that entry already existing.
            base.InsertRow(startingRowIdentifier, directionFlag, data.DataItem);

            var gridData = (ArrayList)RowCellAssoc[data.DataItem];

            // The row item is stored at index 0 and its header object at index 1 of the row's
            // association list.
            gridData.Add(data);
            gridData.Add(new RowHeaderObject(data.RowHeader));

            return data.DataItem;
        }

        /// <summary>
        /// Refreshes the grid, refills it with current status of items.
        /// </summary>
        protected virtual void Refresh()
        {
            // Layout stays suspended while all rows are deleted and re-added, so the control does
            // not redraw a half-empty grid. It is resumed only after Rebuild.
            m_RelatedGrid.BaseControl.SuspendLayout();

            // we need to detach all attached object
            DeleteRows(AreaDescription.AllRows);

            // need to clear the HierarchyAssociation
            if (HierarchyAssociation != null)
            {
                // Stale hierarchy entries would still point to the deleted rows, so they are
                // cleared before AddRows rebuilds the grid.
                HierarchyAssociation.Clear();
            }
            
            AddRows();
            m_RelatedGrid.Body.Rebuild();

            m_RelatedGrid.BaseControl.ResumeLayout();
        }

        protected virtual void CustomizeGrid()
        {
            m_RelatedGrid.RowHeader.AllowRowReorder = false;
            m_RelatedGrid.ColumnHeader.AllowColumnReorder = false;
        }

        protected virtual void RegisterGridEvents()
        {
            m_RelatedGrid.Body.SelectionManager.Select += SelectionManager_Select;
            m_RelatedGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += OnToolTipInfoRequestForColumnHeader;

            // The provider is registered on the same tooltip manager whose ToolTipInfoRequest is
            // handled by OnToolTipInfoRequestForColumnHeader.
            TipInfoProvider.Register(m_RelatedGrid.ColumnHeader.ToolTipManager);
        }

        protected virtual void FinishInitialization()
        {
            m_RelatedGrid.DoOperation();
            m_RelatedGrid.BaseControl.Update();
            m_RelatedGrid.BaseControl.PerformLayout();
        }
        #endregion

        #endregion

        #region Private Members

        /// <summary>
        /// Occurs when tooltip information for column header is requested
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <param name="args">Event argument containing Cell Information.</param>
        private void OnToolTipInfoRequestForColumnHeader(object sender, GridToolTipInfoEventArgs args)
        {
            var cellIdentifier = args.Cell.ColumnIdentifier;

            var ttInfoTmp = new ToolTipInfo();

            // A column with its own entry takes precedence, and the default entry is used only
            // when none exists. If both are missing, helpLink stays null and the request is left
            // unanswered.
            if (!m_HelpLinks.TryGetValue(cellIdentifier, out var helpLink))
            {
                m_HelpLinks.TryGetValue(DefColumnKey, out helpLink);
            }

            if (helpLink != null)
            {
                // An empty link still assigns the tooltip fields below, but from a fresh
                // ToolTipInfo, which clears the text and tip info instead of leaving them unset. A
                // non-empty link must contain the separator, because index 1 is read without a
                // bounds check.
                if (!helpLink.Equals(string.Empty))
                {
                    var helpLiks = Regex.Split(helpLink, DefSeparator.ToString()); 
                    
                    // set the tool tip text and formatted tipinfo
                    ttInfoTmp.ToolTipStandardText = new MultiLanguageString(helpLiks[1], typeof(Resources.Resources));

                    // Resolve is called before TryResolve, and its outputs are discarded, so only
                    // the TryResolve result reaches the cascaded tip.
                    TipInfoProvider.Resolve(helpLiks[0], null, out _, out _);
                    TipInfoProvider.TryResolve(helpLiks[0], null, out Automation.Basics.FormattedText.Model.TipInfo cascadedTipInfo);
                    ttInfoTmp.CascadedTipInfo = cascadedTipInfo;
                }

                args.ToolTipText = ttInfoTmp.ToolTipStandardText;
                args.FixedFormattedTipInfo = ttInfoTmp.CascadedTipInfo;
            }
        }

        /// <summary>
        /// Called when selection is changed.
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <param name="args">The <see cref="SelectEventArgs"/> instance containing the event data.</param>
        private void SelectionManager_Select(object sender, SelectEventArgs args)
        {
            // The handler is forwarded only when at least one subscriber exists, so a selection
            // with no listeners does nothing.
            if (SelectionChanged != null)
            {
                SelectionChanged(sender, args);
            }
        }

        #endregion

        #endregion
    }
}
