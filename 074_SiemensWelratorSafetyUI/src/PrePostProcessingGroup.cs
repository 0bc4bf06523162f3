namespace Siemens.Welrator.Safety.UI
{
    using Automation.Basics;
    using Automation.UI.Controls;
    using System.Drawing;
    using System.Windows.Forms;
    using GroupBox = Automation.UI.Controls.GroupBox;
    using Label = Automation.UI.Controls.Label;
    using TextBox = Automation.UI.Controls.TextBox;

    /// <summary>
    /// Pre- and post- processing
    /// </summary>
    internal class PrePostProcessingGroup : GroupBox
    {
        /// <summary>
        /// Control for preprocessing
        /// </summary>
        private TextBox m_PreProcessingControl;

        /// <summary>
        /// Control for post processing
        /// </summary>
        private TextBox m_PostProcessingControl;

        /// <summary>
        /// Property for back color
        /// </summary>
        public override Color BackColor
        {
            // The getter ignores any assigned value, so the group always paints with the subgroup
            // theme colour whatever a caller sets.
            get { return Constant.ThemeColor.Subgroup; }
        }

        /// <summary>
        /// Facade for control of preprocessing
        /// </summary>
        internal TextBoxFacade PreProcessingFacade { get; private set; }

        /// <summary>
        /// Facade for control of post processing
        /// </summary>
        internal TextBoxFacade PostProcessingFacade { get; private set; }

        /// <summary>
        /// Constructor of the group
        /// </summary>
        public PrePostProcessingGroup()
        {
            InitializeGroupBoxProperties();
            // Group properties are set before the child controls are added, so the children are
            // laid out inside the final 626 x 78 bounds.
            InitializeSubComponent();
        }

        /// <summary>
        /// Initialize properties of the group box
        /// </summary>
        private void InitializeGroupBoxProperties()
        {
            Location = new Point(12, 390);
            Size = new Size(626, 78);
            TabStop = false;
            Margin = new Padding(0);
            Name = "PrePostProcessingGroup";
            Padding = new Padding(0);
            MultiLanguageText = new MultiLanguageString("RtgPrePostProcessingLabel", typeof(PlusRuntimegroupLeaf));
        }

        /// <summary>
        /// Add controls, facade to the group box
        /// </summary>
        private void InitializeSubComponent()
        {
            // Tab order continues from the controls above this group in the editor; pre-processing
            // takes 13 and post-processing 14.
            const int firstTabIndex = 13;

            // Rows sit 24 pixels apart, at y = 24 and y = 48, and each label and its text box
            // share the same y so they line up.
            Label preprocessingLabel = CreateProcessingLabel(24, "PreProcessingLabel");
            Controls.Add(preprocessingLabel);

            // Create control for Preprocessing part 
            m_PreProcessingControl = CreateProcessingControl(24, "m_PreProcessingControl", "Acc_PreProcessingControl", firstTabIndex);
            // Each facade is created right after its text box, so the facade properties are never
            // null once construction finishes.
            PreProcessingFacade = new TextBoxFacade(m_PreProcessingControl);
            Controls.Add(m_PreProcessingControl);

            const int secondTabIndex = firstTabIndex + 1;

            Label postprocessingLabel = CreateProcessingLabel(48, "PostProcessingLabel");
            Controls.Add(postprocessingLabel);

            m_PostProcessingControl = CreateProcessingControl(48, "m_PostProcessingControl", "Acc_PostProcessingControl", secondTabIndex);
            PostProcessingFacade = new TextBoxFacade(m_PostProcessingControl);
            Controls.Add(m_PostProcessingControl);
        }

        /// <summary>
        /// Create label for pre- or post-processing BLOCK
        /// </summary>
        private Label CreateProcessingLabel(int yPos, string resourceId)
        {
            return new Label
            {
                Location = new Point(12, yPos), 
                Size = new Size(394, 18),
                TabStop = false,
                MultiLanguageText = new MultiLanguageString(resourceId, typeof(PlusRuntimegroupLeaf)),
                TextAlign = ContentAlignment.MiddleRight
            };
        }

        /// <summary>
        /// Create control for pre or post processing
        /// </summary>
        private TextBox CreateProcessingControl(int yPos, string name, string accessibleName, int tabIndex)
        {
            // The text box starts at x = 413, just right of the label, which spans x = 12 to 406
            // (12 + 394), leaving a 7-pixel gap.
            return new TextBox
            {
                Location = new Point(413, yPos),
                Size = new Size(201, 18),
                TabIndex = tabIndex,
                TabStop = true,
                DisplayContextMenu = true,
                MultiLanguageText = null,
                Name = name,
                AccessibleName = accessibleName
            };
        }

        /// <summary>
        /// Recreates all Facades.
        /// </summary>
        internal void ReCreateFacade()
        {
            // Pre Processing
            PreProcessingFacade.Dispose();
            PreProcessingFacade = new TextBoxFacade(m_PreProcessingControl);

            // Post Processing
            PostProcessingFacade.Dispose();
            PostProcessingFacade = new TextBoxFacade(m_PostProcessingControl);
        }

        /// <summary>
        /// Reset the facade control's foreground color
        /// </summary>
        internal void ResetFacadeControlForeColor()
        {
            // This relies on both facades still wrapping live controls, so it is meant to run
            // after the constructor or ReCreateFacade.
            PreProcessingFacade.Control.ResetForeColor();
            PostProcessingFacade.Control.ResetForeColor();
        }
    }
}
