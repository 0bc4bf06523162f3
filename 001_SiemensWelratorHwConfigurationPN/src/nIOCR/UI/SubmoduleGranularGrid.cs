/*
 * Builds a tree grid around a ModuleGranularGridViewData with columns for name, access, update
 * mode and update time. The constructor has to run in a fixed order: it creates the control, binds
 * the view data and adds the four columns keyed by their localized heading text. It then sets each
 * column's painter, editor and width by looking the column up under that same text. Last, it marks
 * the name column as the one that shows the hierarchy. Header tooltips for the name and access
 * columns come from the help provider passed in, which also opens clicked links and is disposed
 * with the grid.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.OnlineHelp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI
{
    internal class SubmoduleGranularGrid : Grid
    {
        /// <summary>
        /// Column widths applied by the column setup methods below.
        /// </summary>
        const int s_UpdateTimeColWidth = 60;
        const int s_UpdateModeColWidth = 70;
        const int s_AccessColWidth = 50;
        const int s_NameColWidth = 120;
        bool m_Disposed = false;
        /// <summary>
        /// Help tip provider that this grid takes over: it resolves header tooltips, shows clicked
        /// links and is disposed in Dispose.
        /// </summary>
        private readonly ITipInfoProvider m_ToolTipInfoProvider;

        public SubmoduleGranularGrid(ModuleGranularGridViewData viewData, ITipInfoProvider tipInfoProvider)
        {
            if (viewData == null)
            {
                throw new ArgumentNullException("viewData");
            }
            m_ToolTipInfoProvider = tipInfoProvider ?? throw new ArgumentNullException("tipInfoProvider");

            // The control is created before GridData is assigned and before any column is added.
            this.Create(null);

            base.Body.GridData = viewData;

            const string colNameUpdateMode = "Heading_ModuleGranularColumn_UpdateMode";
            const string colNameUpdateTime = "Heading_ModuleGranularColumn_UpdateTime";
            const string colNameSubmodule = "Heading_SharedColumn_Name";
            const string colNameAccess = "Heading_SharedColumn_Access";

            // Each heading is looked up by resource key in the PNFunctions resources; its ToString
            // text becomes the column key that the column setup methods and SetDisplayHierarchy
            // use.
            MultiLanguageString rowHeadingSubmoduleName = new MultiLanguageString(colNameSubmodule, typeof(PNFunctions));
            MultiLanguageString colHeadingAccess = new MultiLanguageString(colNameAccess, typeof(PNFunctions));
            MultiLanguageString colHeadingModuleGranularUpdateMode = new MultiLanguageString(colNameUpdateMode, typeof(PNFunctions));
            MultiLanguageString colHeadingModuleGranularUpdateTime = new MultiLanguageString(colNameUpdateTime, typeof(PNFunctions));
            base.AddColumn(rowHeadingSubmoduleName, null);
            base.AddColumn(colHeadingAccess, null);
            base.AddColumn(colHeadingModuleGranularUpdateMode, null);
            base.AddColumn(colHeadingModuleGranularUpdateTime, null);

            // Set Column Painter and Editor
            StringCellEditor commonEditor = new StringCellEditor();
            // This read-only editor and painter pair is used by the name column only; the access
            // column gets its own string editor and painter without the read-only setting.
            StringCellPainter commonPainter = new StringCellPainter();
            commonEditor.EnableReadOnly();
            commonPainter.Editable = Editable.ReadOnly;

            SetnameColumn(rowHeadingSubmoduleName, commonEditor, commonPainter);
            SetAccessColumn(colHeadingAccess);
            SetUpdateModeColumn(colHeadingModuleGranularUpdateMode);
            SetUpdateTimeColumn(colHeadingModuleGranularUpdateTime);

            ((IGridTreeListView)this.Body).SetDisplayHierarchy(rowHeadingSubmoduleName.ToString());

            // Removing the handler before adding it keeps the tooltip handler from being attached
            // twice; the link handler is added without that guard.
            this.ColumnHeader.ToolTipManager.ToolTipInfoRequest -= new EventHandler<GridToolTipInfoEventArgs>(OnToolTipInfoRequest);
            this.ColumnHeader.ToolTipManager.ToolTipInfoRequest += new EventHandler<GridToolTipInfoEventArgs>(OnToolTipInfoRequest);
            this.ColumnHeader.ToolTipManager.LinkClicked += new EventHandler<LinkClickedEventArgs>(ToolTipManager_LinkClicked);
            DoOperation();
        }

        protected override void Dispose(bool disposing)
        {
            // A second call returns at once, so the provider is disposed at most once and the base
            // is not disposed again.
            if (m_Disposed)
            {
                return;
            }

            if (disposing)
            {
                ((IDisposable)m_ToolTipInfoProvider)?.Dispose();
            }

            m_Disposed = true;

            base.Dispose(disposing);
        }

        private void OnToolTipInfoRequest(object sender, GridToolTipInfoEventArgs args)
        {
            CellIdentifier cellIdentifier = args.Cell;
            // The column identifier is compared with the localized heading text, matching how the
            // constructor keyed the columns; the update-mode and update-time headers get no text
            // set here.
            string colIdfr = cellIdentifier.ColumnIdentifier;

            ToolTipInfo info = new ToolTipInfo();

            if (colIdfr.Equals(Common.Utility.GetResourceString("Heading_SharedColumn_Name")))
            {
                info.ToolTipStandardText = PNFunctions.Tooltip_SharedAccessGrid_Name;
                // Resolve maps the help reference to a tip ID, and TryResolve turns that ID into
                // the formatted tip stored as cascaded info; the returned text-part streams are
                // not used.
                m_ToolTipInfoProvider.Resolve(@"oh-hlp:CTHWC/8769", null, out string resolvedTipID, out Dictionary<string, Stream> tipTextPartDictionary);
                m_ToolTipInfoProvider.TryResolve(resolvedTipID, null, out Siemens.Automation.Basics.FormattedText.Model.TipInfo cascadedTipInfo);
                info.CascadedTipInfo = cascadedTipInfo;
            }
            else if (colIdfr.Equals(Common.Utility.GetResourceString("Heading_SharedColumn_Access")))
            {
                info.ToolTipStandardText = PNFunctions.Tooltip_SharedAccessGrid_Access;
                m_ToolTipInfoProvider.Resolve(@"oh-hlp:CTHWC/8770", null, out string resolvedTipID, out Dictionary<string, Stream> tipTextPartDictionary);
                m_ToolTipInfoProvider.TryResolve(resolvedTipID, null, out Siemens.Automation.Basics.FormattedText.Model.TipInfo cascadedTipInfo);
                info.CascadedTipInfo = cascadedTipInfo;
            }
            // Only the standard text is handed back through the event args.
            args.ToolTipText = info.ToolTipStandardText;
        }

        private void ToolTipManager_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            m_ToolTipInfoProvider.ShowLinkInHelpViewer(e.LinkText);
        }

        /// <summary>
        /// Each setup method finds its column by the heading text, so it works only after the
        /// matching AddColumn call in the constructor.
        /// </summary>
        private void SetUpdateTimeColumn(MultiLanguageString updateTimeCol)
        {
            ((Cell)this.Bodies[0].Columns[updateTimeCol.ToString()]).Painter = new ComboBoxCellPainter();
            ((Cell)this.Bodies[0].Columns[updateTimeCol.ToString()]).Editor = new ComboBoxCellEditor();
            this.Bodies[0].Columns[updateTimeCol.ToString()].Width = s_UpdateTimeColWidth;
        }

        private void SetUpdateModeColumn(MultiLanguageString updateModeCol)
        {
            ((Cell)this.Bodies[0].Columns[updateModeCol.ToString()]).Painter = new ComboBoxCellPainter();
            ((Cell)this.Bodies[0].Columns[updateModeCol.ToString()]).Editor = new ComboBoxCellEditor();
            this.Bodies[0].Columns[updateModeCol.ToString()].Width = s_UpdateModeColWidth;
        }

        private void SetAccessColumn(MultiLanguageString accessCol)
        {
            ((Cell)this.Bodies[0].Columns[accessCol.ToString()]).Painter = new StringCellPainter();
            ((Cell)this.Bodies[0].Columns[accessCol.ToString()]).Editor = new StringCellEditor();
            this.Bodies[0].Columns[accessCol.ToString()].Width = s_AccessColWidth;
        }

        private void SetnameColumn(MultiLanguageString nameCol, StringCellEditor commonEditor, StringCellPainter commonPainter)
        {
            ((Cell)this.Bodies[0].Columns[nameCol.ToString()]).Painter = commonPainter;
            ((Cell)this.Bodies[0].Columns[nameCol.ToString()]).Editor = commonEditor;
            this.Bodies[0].Columns[nameCol.ToString()].Width = s_NameColWidth;
        }
    }
}
