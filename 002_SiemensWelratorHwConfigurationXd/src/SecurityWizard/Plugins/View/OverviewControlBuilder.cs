using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.UI.Theming;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using System.Windows.Forms;
using System.Drawing;
using Siemens.Automation.Basics;
using System.Globalization;
using scrolltable = Siemens.Automation.UI.Controls.Layout.TableLayoutPanel;
using TableLayoutPanel = Siemens.Automation.UI.Controls.Layout.TableLayoutPanel;
using Label = Siemens.Automation.UI.Controls.Label;
using Siemens.Automation.UI.Controls.Layout;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Builds a two-column overview table with titles in column 0 and bound values in column 1, and
    /// owns the value-label binding until it is disposed.
    /// </summary>
    internal class OverviewControlBuilder : IOverviewControlBuilder, IDisposable
    {

        #region Private fields
        private readonly IEnumerable<IPropertyAdapter> m_PropertyAdapters;
        private readonly IEnumerable<string> m_AccessibleNames;
        private readonly IEnumerable<MultiLanguageString> m_TitleNames;
        private readonly int titleCount;
        private const int titleLabelWidth = 280;
        private const int textLabelWidth = 200;
        private const int rowHeight = 65;
        private const int columnCount = 2;
        private Siemens.Automation.UI.Controls.LabelFacade m_TextFacade;
        private readonly List<Siemens.Automation.UI.Controls.LabelFacade> m_PreviousTextFacades = new List<Siemens.Automation.UI.Controls.LabelFacade>();
        #endregion

        #region Constructor
        /// <summary>
        /// generates the overview page
        /// </summary>
        /// <param name="accessibleNames">Accessible names of the corresponding labels</param>
        /// <param name="titleNames">Titles</param>
        /// <param name="propertyAdapters">Content for the labels</param>
        internal OverviewControlBuilder(IEnumerable<string> accessibleNames, IEnumerable<MultiLanguageString> titleNames, IEnumerable<IPropertyAdapter> propertyAdapters)
        {
            if (titleNames == null)
                throw new ArgumentNullException("titleNames");
            if (accessibleNames == null)
                throw new ArgumentNullException("accessibleNames");
            if (propertyAdapters == null)
                throw new ArgumentNullException("propertyAdapters");
            // Count() and the later ElementAt calls enumerate the sequences again, so each
            // sequence must yield the same items in the same order every time.
            var propertiesAdaptersCount = propertyAdapters.Count();
            var evtalinbleNamesCount = accessibleNames.Count();
            var titleCounts = titleNames.Count();
            // Every row reads the same index from all three sequences through ElementAt, so their
            // lengths must match.
            if (titleCounts != propertiesAdaptersCount || titleCounts != evtalinbleNamesCount)
                throw new ArgumentException("The count of titleNames should be equal to the count of propertyadapters passed");

            m_PropertyAdapters = propertyAdapters;
            m_TitleNames = titleNames;
            m_AccessibleNames = accessibleNames;

            // With more than three titles the regular loop fills one row fewer, because index 3 is
            // drawn by the legacy step instead. For example, 4 titles gives titleCount 3, so rows
            // 0–2 are regular and row 3 is legacy.
            titleCount = m_TitleNames.Count() > 3 ? m_TitleNames.Count() - 1 : m_TitleNames.Count();
        }

        #endregion


        #region IOverviewControlBuilder Members

        TableLayoutPanel IOverviewControlBuilder.CreateOverviewControl()
        {
            return CreateOverviewControlPanel();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method creates Overview control for given control facades in this builder.
        /// </summary>
        private TableLayoutPanel CreateOverviewControlPanel()
        {
            TableLayoutPanel overviewTable = new scrolltable();
            var rowCount = m_PropertyAdapters.Count();
            overviewTable.Location = new Point(20, 60);
            overviewTable.RowCount = rowCount;
            overviewTable.ColumnCount = columnCount;
            overviewTable.AutoSize = true;
            overviewTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Clearing the row styles means only styles of rowHeight, added here and once per row,
            // apply to the table.
            overviewTable.RowStyles.Clear();
            overviewTable.RowStyles.Add(new RowStyle(SizeType.Absolute, rowHeight));

            AddTitlesToOverviewControlPanel(overviewTable);

            // The legacy entry is added after the regular rows so that it lands in row index 3
            // after rows 0–2.
            AddLegacyTitlesToOverviewControlPanel(overviewTable);

            return overviewTable;
        }

        /// <summary>
        /// To add titles to the overview control panel
        /// </summary>
        private void AddTitlesToOverviewControlPanel(TableLayoutPanel panel)
        {
            for (int counter = 0; counter < titleCount; counter++)
            {
                AddAccessControl(panel, counter, false);
            }
        }

        /// <summary>
        /// To add Legacy titles to the panel
        /// </summary>
        private void AddLegacyTitlesToOverviewControlPanel(TableLayoutPanel panel)
        {
            // Index 3 exists as the legacy entry only when there are more than three titles.
            if (m_TitleNames.Count() > 3)
            {
                AddAccessControl(panel, 3, true);
            }
        }

        /// <summary>
        /// This method adds title label and text label to the OverviewControlpanel.
        /// </summary>
        /// <param name="panel">Panel group to which the title and text label should be added</param>
        /// <param name="position">Position of title and text label in the rows field</param>
        /// <param name="isLegacy">Whether the text label shows a legacy entry</param>
        private void AddAccessControl(TableLayoutPanel panel, int position, bool isLegacy)
        {
            var titleLabelFont = ThemeManager.Instance.DefaultTheme.Font.DialogHeadlineLV1;
            var textLabelFont = ThemeManager.Instance.DefaultTheme.Font.DialogText;

            var titleLabel = CreateNewLabel(titleLabelFont, titleLabelWidth);
            // The title text is resolved in the current culture once, when the table is built.
            titleLabel.Text = m_TitleNames.ElementAt(position).ToString(CultureInfo.CurrentCulture);
            titleLabel.AccessibleName = m_AccessibleNames.ElementAt(position);
            titleLabel.AutoSize = true;
            titleLabel.LabelLines = LabelLine.SingleLine;
            panel.Controls.Add(titleLabel, 0, position);

            var textLabel = CreateNewLabel(textLabelFont, textLabelWidth);
            textLabel.AutoSize = true;

            AddLegacyControlConfiguration(textLabel, isLegacy);

            textLabel.AccessibleName = m_PropertyAdapters.ElementAt(position).PropertyName;
            // The field keeps the most recently created facade; earlier ones are kept in the list,
            // and Dispose releases all of them.
            if (m_TextFacade != null)
                m_PreviousTextFacades.Add(m_TextFacade);
            m_TextFacade = new LabelFacade(textLabel);
            m_TextFacade.Adapter = m_PropertyAdapters.ElementAt(position);

            panel.Controls.Add(textLabel, 1, position);

            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, rowHeight));
        }

        /// <summary>
        /// Adds configuration to the textLabel based on the isLegacy flag
        /// </summary>
        private void AddLegacyControlConfiguration(Label textLabel, bool isLegacy)
        {
            if (!isLegacy)
            {
                // Regular values are kept to one line to match the title column.
                textLabel.LabelLines = LabelLine.SingleLine;
            }
            else
            {
                // The legacy value gets a fixed 250 by 100 area instead of the single-line layout
                // used for regular values.
                textLabel.Height = 100;
                textLabel.Width = 250;
            }
        }

        /// <summary>
        /// To create a new label with given font and width
        /// </summary>
        /// <param name="font">Font for the label</param>
        /// <param name="labelWidth">width of the label</param>
        private Label CreateNewLabel(Font font, int labelWidth)
        {
            return new Label()
            {
                Font = font,
                Width = labelWidth
            };
        }

        #endregion

        #region Dispose methods
        private bool disposedValue;

        /// <summary>
        /// The facades are the only resources released here, and the flag turns repeated calls into
        /// no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var facade in m_PreviousTextFacades)
                        facade.Dispose();
                    m_PreviousTextFacades.Clear();
                    if (m_TextFacade != null)
                    {
                        m_TextFacade.Dispose();
                        m_TextFacade = null;
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so finalization is skipped.
            System.GC.SuppressFinalize(this);
        }
        #endregion

    }
}
