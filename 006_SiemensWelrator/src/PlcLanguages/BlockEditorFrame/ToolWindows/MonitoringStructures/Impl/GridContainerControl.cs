/*
 * Fills its parent with a given grid control and two themed, localized labels that form an
 * empty-state message. ShowGrid switches between them: true shows only the grid, false shows only
 * the two labels. The constructor starts in the label state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;
using Panel = System.Windows.Forms.Panel;
using Label = Siemens.Automation.UI.Controls.Label;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    internal class GridContainerControl : Panel, IGridContainerControl
    {
        private readonly Control m_GridControl;
        private Label m_emptyLabelCaption;
        private Label m_emptyLabelText;

        private const int s_BorderToParent = 12;
        private const int s_Gap = 6;
        private const int s_RasterWidth = 18;
        private const int s_RasterDistance = 24;

        /// <summary>
        /// Used as both the left inset and, in the text label's Y coordinate, a vertical position;
        /// see the label setup.
        /// </summary>
        private const int s_HorizontalBorder = 60;
        private const int s_VerticalBorder = 36;

        /// <summary>
        /// Backing field for ShowGrid. It is always kept in step with the visibility of the grid
        /// and labels through the setter.
        /// </summary>
        private bool m_ShowGridPanel;        
        

        public GridContainerControl(Control grid)
        {
            if (grid == null)
                throw new ArgumentNullException("grid");

            m_GridControl = grid;

            // Must run before ShowGrid is assigned, because the setter changes the labels'
            // visibility and they are created here.
            InitializeControl();

            // The grid made visible in InitializeControl is hidden again here, so a new control
            // shows the empty-state labels until ShowGrid is set to true.
            ShowGrid = false;
        }

        public bool ShowGrid
        {
			get { return m_ShowGridPanel; }
            set
            {
                m_ShowGridPanel = value;
                // Visibility is reapplied on every assignment, even when the value has not
                // changed.
                ShowGridControl(m_ShowGridPanel);
            }
        }

        private void InitializeControl()
        {
            Theme theme = ThemeManager.Instance.GetTheme();

            // Layout is suspended while the three children are created and added, and resumed at
            // the end of this method.
            SuspendLayout();

            m_emptyLabelCaption = new Label();
            m_emptyLabelCaption.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            // The caption sits at (60, 36).
            m_emptyLabelCaption.Location = new Point(s_HorizontalBorder, s_VerticalBorder);
            m_emptyLabelCaption.Font = theme.Font.PVHeadline;
            m_emptyLabelCaption.MultiLanguageText = new Automation.Basics.MultiLanguageString("ToolWindowCaptionEmptyLabel", GetType().Assembly.FullName, "Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Resources");
            m_emptyLabelCaption.TabIndex = 0;
            m_emptyLabelCaption.AccessibleName = "CaptionLabel";

            m_emptyLabelText = new Label();
            m_emptyLabelText.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            m_emptyLabelText.LabelLines = LabelLine.None;                                  
            // Using s_HorizontalBorder for Y puts the text at (60, 60), 24 pixels below the
            // caption.
            m_emptyLabelText.Location = new Point(s_HorizontalBorder, s_HorizontalBorder);
            m_emptyLabelText.Font = theme.Font.Default;            
            m_emptyLabelText.MultiLanguageText = new Automation.Basics.MultiLanguageString("ToolWindowCaptionEmptyText", GetType().Assembly.FullName, "Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Resources");
            m_emptyLabelText.TabIndex = 1;
            m_emptyLabelText.AccessibleName = "TextLabel";

            Dock = DockStyle.Fill;
            Name = "m_gridPanel";
            TabIndex = 1;

            Controls.Add(m_GridControl);
            Controls.Add(m_emptyLabelCaption);
            Controls.Add(m_emptyLabelText);

            m_GridControl.Visible = true;
            // The grid fills the whole panel; the labels only show while the grid is hidden.
            m_GridControl.Dock = DockStyle.Fill;

            ResumeLayout();
        }

        private void ShowGridControl(bool showGridControl)
        {
            // Exactly one side is visible at a time: either the grid or both labels.
            m_GridControl.Visible = showGridControl;

            m_emptyLabelCaption.Visible = !showGridControl;
            m_emptyLabelText.Visible = !showGridControl;
        }      

    }
}
