/*
 * Keeps the visibility of the grid's body columns and a set of boolean settings in step, in both
 * directions. The constructor finds each column whose identifier, put into the settings path,
 * names an existing setting. For each such column it subscribes to that setting's change event and
 * to the column's visibility event. A setting change shows or hides the column, and a column
 * visibility change writes the new visibility back to the setting. Dispose removes the same pair
 * of handlers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridColumnHeaderExtension : IDisposable
    {
        /// <summary>
        /// Format pattern for a column's setting id: {0} takes Column.Identifier, so a column with
        /// identifier X maps to the path ending in ShowColumn/X.
        /// </summary>
        private const string c_ShowColumnSettingId = "Simatic/Lang/Frame/Instructions/ShowColumn/{0}";
        private readonly DomainGrid m_DomainGrid;
        private readonly IGrid m_Grid;
        private readonly ISettingsService m_SettingsService;

        public GridColumnHeaderExtension(DomainGrid domainGrid)
        {
            if (domainGrid == null)
            {
                throw new ArgumentNullException(nameof(domainGrid));
            }
            m_DomainGrid = domainGrid;
            m_Grid = m_DomainGrid.GetService<IGrid>();
            var workingContext = m_DomainGrid.GetService<IWorkingContext>();
            m_SettingsService = workingContext.DlcManager.LoadByDlcId<ISettingsService>(
                DlcIds.Platform.CommonServices.SettingsService, true);

            foreach (Column column in m_Grid.Body.Columns)
            {
                string columnSettingId = string.Format( c_ShowColumnSettingId, column.Identifier);
                // Columns without an existing setting get no handlers, so their visibility is
                // neither stored nor driven by settings.
                if (!m_SettingsService.SettingExists(columnSettingId))
                {
                    continue;
                }

                m_SettingsService.AddSettingChangedEventHandler(columnSettingId, SettingsService_SettingChanged);
                column.VisibilityChangedEvent += Grid_ColumnVisibilityChangedEvent;
            }
        }

        private void SettingsService_SettingChanged(object sender, SettingChangedEventArgs args)
        {
            // The new setting state is read as a bool: true shows the column and false hides it.
            // The column is addressed by the setting's Name, not by the formatted id.
            var value = args.NewState.GetValue<bool>();
            if (value)
            {
                m_DomainGrid.ShowColumn(args.SettingInfo.Name);
            }
            else
            {
                m_DomainGrid.HideColumn(args.SettingInfo.Name);
            }
        }

        private void Grid_ColumnVisibilityChangedEvent(object sender, ColumnVisibilityChangedEventArgs args)
        {
            string columnSettingId = string.Format(c_ShowColumnSettingId, args.Column.Identifier);
            // Visibility is written only when the setting already exists, so no setting is written
            // for a column that has none.
            if (m_SettingsService.SettingExists(columnSettingId))
            {
                m_SettingsService.SetValue(columnSettingId, args.Visibility);
            }
        }

        public void Dispose()
        {
            // Walks the columns with the same existence test as the constructor to remove the two
            // handlers it attached. Nothing is done when the grid service was null.
            if (m_Grid != null)
            {
                foreach (Column column in m_Grid.Body.Columns)
                {
                    string columnSettingId = string.Format(c_ShowColumnSettingId, column.Identifier);
                    if (!m_SettingsService.SettingExists(columnSettingId))
                    {
                        continue;
                    }

                    m_SettingsService.RemoveSettingChangedEventHandler(columnSettingId, SettingsService_SettingChanged);
                    column.VisibilityChangedEvent -= Grid_ColumnVisibilityChangedEvent;
                }
            }
        }
    }
}
