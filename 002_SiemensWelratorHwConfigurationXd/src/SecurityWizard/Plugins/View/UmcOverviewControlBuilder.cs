using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using Label = Siemens.Automation.UI.Controls.Label;
using TableLayoutPanel = Siemens.Automation.UI.Controls.Layout.TableLayoutPanel;
using Siemens.Automation.UI.Controls.Layout;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Builder class for overview control building for Umc Security Wizard plugin.
    /// </summary>
    internal class UmcOverviewControlBuilder : IOverviewControlBuilder, IDisposable
    {
        #region member

        /// <summary>
        /// A dictionary of propertyAdapters based on the position used in tableLayoutPanel
        /// </summary>
        private readonly IDictionary<int, IList<IPropertyAdapter>> m_PropertyAdapters;

        /// <summary>
        /// List of accessiblenames passed from plugin
        /// </summary>
        private readonly IEnumerable<string> m_AccessibleNames;

        /// <summary>
        /// A list of titles used as summary title for individual security groups
        /// </summary>
        private readonly IEnumerable<Automation.Basics.MultiLanguageString> m_TitleNames;

        private const int titleLabelWidth = 300;

        private const int textLabelWidth = 200;

        /// <summary>
        /// Used for the header row, for each group row and as the height restored when a collapsed
        /// value row becomes visible again.
        /// </summary>
        private const int rowHeight = 65; //Height in windows format in sync with the graphical layout from mdd

        private const int columnCount = 2;

        /// <summary>
        /// The facade object of <see cref="Label"/> control used for binding first text
        /// </summary>
        private LabelFacade m_TextFacade;

        /// <summary>
        /// All facade objects created for the text labels
        /// </summary>
        private readonly List<LabelFacade> m_TextFacades = new List<LabelFacade>();

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        bool disposedValue;
        #endregion

        #region constructor

        /// <summary>
        /// Constructor of OverviewControlBuilder. <para/>
        ///         <see cref="UmcOverviewControlBuilder"/>.
        /// </summary>
        /// <param name="accessibleNames">List of accessiblenames passed from plugin</param>         
        /// <param name="titleNames">List of titles used as summary title for individual security groups</param>
        /// <param name="propertyAdapters">A dictionary of propertyAdapters based on the position used in tableLayoutPanel</param>        
        internal UmcOverviewControlBuilder(
            IEnumerable<string> accessibleNames,
            IEnumerable<Automation.Basics.MultiLanguageString> titleNames,
            IDictionary<int, IList<IPropertyAdapter>> propertyAdapters)
        {
            if (titleNames == null)
            {
                throw new ArgumentNullException("titleNames");
            }

            if (accessibleNames == null)
            {
                throw new ArgumentNullException("accessibleNames");
            }

            if (propertyAdapters == null)
            {
                throw new ArgumentNullException("propertyAdapters");
            }

            // The sequences are read once here, so the counts checked below are the same ones
            // later read through Count() and ElementAt().
            var titleNameslist = titleNames.ToList();
            var accessibleNameslist = accessibleNames.ToList();

            int noOftitleNames = titleNameslist.Count;
            int noOfpropertyAdapters = propertyAdapters.Count;

            // Position i indexes the titles, the accessible names and the dictionary together, so
            // all three counts must match. The dictionary keys must also be exactly 0 to count-1,
            // or m_PropertyAdapters[position] throws KeyNotFoundException.
            if (noOftitleNames != noOfpropertyAdapters || noOftitleNames != accessibleNameslist.Count)
            {
                throw new ArgumentException("The count of titleNames should be equal to the count of propertyadapters passed");
            }

            m_PropertyAdapters = propertyAdapters;
            m_TitleNames = titleNameslist;
            m_AccessibleNames = accessibleNameslist;
        }
        #endregion

        #region IOverviewControlBuilder

        /// <inheritdoc/>
        TableLayoutPanel IOverviewControlBuilder.CreateOverviewControl() => CreateOverviewControlPanel();

        #endregion

        #region private methods

        private TableLayoutPanel CreateOverviewControlPanel()
        {
            TableLayoutPanel panel = new TableLayoutPanel();
            int rowCount = m_PropertyAdapters.Count;
            
            panel.Location = new Point(20, 60);
            panel.RowCount = rowCount;
            panel.ColumnCount = columnCount;
            panel.AutoSize = true;
            // GrowAndShrink lets the panel shrink again when value rows collapse to zero height.
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.RowStyles.Clear();
            // The header row style is added first. AddAccessControl then appends one style per
            // group.
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, rowHeight)); //#0 table header row

            AddTitlesToOverviewControlPanel(panel);

            return panel;
        }

        private void AddTitlesToOverviewControlPanel(TableLayoutPanel panel)
        {
            // This count equals the number of adapter entries, which the constructor enforces.
            for(int i = 0; i < m_TitleNames.Count(); i++)
            {
                AddAccessControl(panel, i);
            }
        }

        private void AddAccessControl(TableLayoutPanel panel, int position)
        {
            var secondlevelfont = ThemeManager.Instance.DefaultTheme.Font.DialogHeadlineLV1;
            var textfont = ThemeManager.Instance.DefaultTheme.Font.DialogText;

            // #0, title label
            Label titleLabel = CreateNewLabel(secondlevelfont, titleLabelWidth);
            // The invariant culture gives the same title text whatever the current UI culture is.
            titleLabel.Text = m_TitleNames.ElementAt(position).ToString(CultureInfo.InvariantCulture);
            titleLabel.AccessibleName = m_AccessibleNames.ElementAt(position);
            titleLabel.AutoSize = true;
            titleLabel.TextAlign = ContentAlignment.TopRight;
            titleLabel.LabelLines = LabelLine.Single; 
            panel.Controls.Add(titleLabel, 0, position);

            // #1, text panel
            IList<IPropertyAdapter> adapterList = m_PropertyAdapters[position];
            TableLayoutPanel textPanel = new TableLayoutPanel();
            textPanel.ControlAdded += TextPanel_ControlAdded;
            // Each adapter of a group gets its own row in column 0 of the text panel.
            int rowIndex = 0;
            
            foreach (IPropertyAdapter adapter in adapterList)
            {
                // New textLabel for adapter
                Label textLabel = CreateNewLabelForAccessibleName(textfont, textLabelWidth);

                // A group with more than one adapter shows its values as double-line labels. A
                // single value stays single-line.
                AddLegacyControlConfiguration(textLabel, adapterList.Count > 1 ? true : false);
                // The property name, not the title, is what accessibility tools announce for each
                // value.
                textLabel.AccessibleName = adapter.PropertyName;
                m_TextFacade = new LabelFacade(textLabel)
                {
                    Adapter = adapter,
                };
                m_TextFacades.Add(m_TextFacade);

                textPanel.Disposed += TextPanel_Disposed;
                textPanel.Disposed -= TextPanel_Disposed;

                textPanel.Controls.Add(textLabel, 0, rowIndex);
                rowIndex++;
            }

            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, rowHeight));
            // The values go in column 1 of the same row as the group title.
            panel.Controls.Add(textPanel, 1, position);

        }

        private void TextPanel_Disposed(object sender, EventArgs e)
        {
            var texLayoutPanel = sender as TableLayoutPanel;
            if (texLayoutPanel != null)
            {
                texLayoutPanel.ControlAdded -= TextPanel_ControlAdded;
                texLayoutPanel.Disposed -= TextPanel_Disposed;
            }

        }

        private void TextPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            var texLayoutPanel = (TableLayoutPanel)sender;
            var ctrl = e.Control as Label;
            if (ctrl != null)
            {
                // Adds one row style per label as it is added. A label with text gets an
                // auto-sized row and an empty one gets a zero-height absolute row, so a row with
                // no value collapses. The style index matches the label's row only while labels
                // are added top to bottom, as AddAccessControl does.
                texLayoutPanel.RowStyles.Add(
                    !string.IsNullOrEmpty(ctrl.Text) ?
                    new RowStyle(SizeType.AutoSize, rowHeight)
                    : new RowStyle(SizeType.Absolute, 0));
            }
        }

        /// <summary>
        /// Adds the text<see cref="Label"/> will be used for 
        /// summary control for multi propertyAdapters.
        /// </summary>
        /// <param name="textLabel">The primary of text <see cref="Label"/></param>
        /// <param name="isMultiAdapters">True if multiple propertyadapters are bound to a summary otherwise false.</param>
        private void AddLegacyControlConfiguration(Label textLabel, bool isMultiAdapters)
        {
            textLabel.LabelLines = isMultiAdapters ? LabelLine.Double : LabelLine.Single;
        }

        /// <summary>
        /// Creates a new instance for <see cref="Label"/> using the parameter
        /// </summary>
        /// <param name="font">The font that will be used to create <see cref="Label"/></param>
        /// <param name="labelWidth">The label width that will be used to create the <see cref="Label"/></param>
        /// <returns>Returns a new instance of <see cref="Label"/></returns>
        private Label CreateNewLabel(Font font, int labelWidth)
        {
            return new Label()
            {
                Font = font,
                Width = labelWidth
            };
        }

        /// <summary>
        /// Creates <see cref="Label"/> control using the arguments passes, this control will be modified to show 
        /// accessname provided
        /// </summary>
        /// <param name="font">font used to create the <see cref="Label"/></param>
        /// <param name="labelWidth">width of the <see cref="Label"/></param>
        /// <returns>A new instance of <see cref="Label"/> for showing accessiblename</returns>
        private Label CreateNewLabelForAccessibleName(Font font, int labelWidth)
        {
            var label = new Label()
            {
                Font = font,
                Width = labelWidth
            };

            // Hooked before the label is added, so every later text change can show or hide its
            // row.
            HookOrUnHookLabelEvents(label, true);

            return label;
        }

        /// <summary>
        /// Hook/Unhook Label Events
        /// </summary>
        /// <param name="label">The Label</param>
        /// <param name="hookEvents">if set, to hook events</param>
        private void HookOrUnHookLabelEvents(Label label, bool hookEvents)
        {
            if (hookEvents)
            {
                label.TextChanged += NewLabel_TextChanged;
                label.Disposed += NewLabel_Disposed;

                return;
            }

            label.TextChanged -= NewLabel_TextChanged;
            label.Disposed -= NewLabel_Disposed;
        }

        /// <summary>
        /// Labels Disposed Event Handler
        /// </summary>
        /// <param name="sender">The Label Sender</param>
        /// <param name="e">The EventArgs</param>
        private void NewLabel_Disposed(object sender, EventArgs e)
        {
            var label = sender as Label;
            if (label != null)
            {
                // Unhooking on dispose drops the label's references to this builder.
                HookOrUnHookLabelEvents(label, false);
            }
        }

        /// <summary>
        /// Label TextChanged Event Handler
        /// </summary>
        /// <param name="sender">The Label Sender</param>
        /// <param name="e">The EventArgs</param>
        private void NewLabel_TextChanged(object sender, EventArgs e)
        {
            var label = sender as Label; ;
            if (label != null)
            {
                HideOrUnHideTableRows(label);
            }
        }

        /// <summary>
        /// Hide or Unhide Table Rows
        /// </summary>
        /// <param name="label">The <see cref="Label"/></param>
        private static void HideOrUnHideTableRows(Label label)
        {
            // A label's Parent is not a TableLayoutPanel until it is added to the text panel, so
            // text set by the binding before that is skipped here. The first row style then comes
            // from TextPanel_ControlAdded.
            var tablePanel = label.Parent as TableLayoutPanel;
            if (tablePanel != null)
            {
                // Relies on a row style having been added for this row when the label was added.
                // Otherwise RowStyles[rowIndex] throws.
                int rowIndex = tablePanel.GetRow(label);
                if (!string.IsNullOrEmpty(label.Text))
                {
                    // For an AutoSize row the layout sizes to the content and does not use Height.
                    // Height is restored to rowHeight so the style matches the one
                    // TextPanel_ControlAdded creates.
                    tablePanel.RowStyles[rowIndex].SizeType = SizeType.AutoSize;
                    tablePanel.RowStyles[rowIndex].Height = rowHeight;

                    return;
                }
                
                // A zero-height absolute row hides the label without removing it, so the row can
                // reappear when the bound text becomes non-empty.
                tablePanel.RowStyles[rowIndex].SizeType = SizeType.Absolute;
                tablePanel.RowStyles[rowIndex].Height = 0;
            }
        }

        /// <summary>
        /// MSDN-recommended Dispose pattern.
        /// <para>(To a certain extent an artefact of history, as we don't derive from DisposableControl)</para>
        /// <para>The Dispose method implementation in .NET is intended to ensure that:
        /// 1. Dispose can be called multiple times without an exception being thrown.
        /// 2. Resources that are held by an instance of the class are either cleaned up correctly or the cleanup is deferred to the garbage collector.
        /// 3. Any inherited classes can properly override the Dispose method to clean up their own resources, while still correctly cleaning up the resources of the parent class.
        /// </para>
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // After the first call this guard makes any later Dispose a no-op.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposing the facades releases their bindings to the adapters.
                    foreach (LabelFacade facade in m_TextFacades)
                    {
                        facade.Dispose();
                    }
                    m_TextFacades.Clear();
                    m_TextFacade = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
