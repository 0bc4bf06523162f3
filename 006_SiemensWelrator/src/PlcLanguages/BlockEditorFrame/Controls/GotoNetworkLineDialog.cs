/*
 * Builds a modal "go to" dialog that, depending on the DialogMode passed in, asks for a network
 * number, a line number, or a method name plus a line number. InitializeComponent creates every
 * control, lays them out from resources, then removes the controls the current mode does not use
 * and shrinks or widens the window to match. Callers set limits through the constructors, fill the
 * method list with AddMethodName, and read the choice back through NetworkNumber, LineNumber and
 * MethodName after the dialog closes. Validating handlers stop focus from leaving a field whose
 * value is over the configured maximum.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    using System.Drawing;
    using System.Windows.Forms;
    using Automation.Basics;
    using Automation.UI.Controls;
    using NumericUpDown = Automation.UI.Controls.NumericUpDown;
    using ComboBox = Automation.UI.Controls.ComboBox;
    using Label = Automation.UI.Controls.Label;
    using Panel = Automation.UI.Controls.Panel;
    using Button = Automation.UI.Controls.Button;
    
    public class GotoNetworkLineDialog : DialogWindow
    {
        #region Contructor
        /// <summary>
        /// Default constructor of the dialog. It will create the control. It will define
        /// the dialog mode based on the provided argument
        /// </summary>
        /// <param name="dialogmode">The dialog mode selects which control will be shown
        /// by the dialog. LineOnly selects dialog with Network and Line. MethodLine selects
        /// dialog with Method and Line</param>
        public GotoNetworkLineDialog(DialogMode dialogmode)
        {
            // The mode has to be stored before InitializeComponent runs, because that method reads
            // m_DialogMode to decide which controls to remove.
            m_DialogMode = dialogmode;
            InitializeComponent();

            // Hide the resizing handle
            SizeGripStyle = SizeGripStyle.Hide;
        }

        public GotoNetworkLineDialog(DialogMode dialogmode, int maxLineNumber)
        {
            m_DialogMode = dialogmode;
            InitializeComponent();
            // The limit is applied after InitializeComponent so it replaces the designer maximum
            // of 20000; m_LineNumber_Validating also checks against this value.
            m_MaxLines = maxLineNumber;
            m_LineNumber.Maximum = m_MaxLines;
            if (dialogmode != DialogMode.MethodLine)
            {
                // Hide the resizing handle
                SizeGripStyle = SizeGripStyle.Hide;
            }
        }

        /// <summary>
        /// Default constructor of the dialog. It will define the dialog mode based on the provided argument
        /// </summary>
        /// <param name="maxNetworkNumber">Max network count</param>
        public GotoNetworkLineDialog(int maxNetworkNumber)
        {
            // This constructor leaves m_DialogMode at its default value, so InitializeComponent
            // lays the dialog out for whichever mode that is.
            InitializeComponent();
            m_MaxNets = maxNetworkNumber;
            m_NetworkNumber.Maximum = m_MaxNets;
            // Hide the resizing handle
            SizeGripStyle = SizeGripStyle.Hide;
        }

        #endregion
        #region interface methods
        public int NetworkNumber
        {
            get
            {
                // The control holds a decimal, so the cast keeps only its whole-number part.
                return (int) m_NetworkNumber.Value;
            }
            set
            {
                m_NetworkNumber.Value = value;
            }
        }
        public int LineNumber
        {
            get
            {
                return (int)m_LineNumber.Value;
            }
            set
            {
                m_LineNumber.Value = value;
            }
        }
        public string MethodName
        {
            get
            {
                // Returns null when nothing is selected in the list.
                return (string)m_MethodNameCbo.SelectedItem;
            }
            set
            {
                // A null or empty name is ignored, so the previous selection stays.
                if (!string.IsNullOrEmpty(value))
                    m_MethodNameCbo.SelectedItem = value;
            }
        }

        public void AddMethodName(string newMethodName)
        {
            // The combo box is sorted, so names appear alphabetically whatever order they are
            // added in; duplicates are not filtered out.
            if (!string.IsNullOrEmpty(newMethodName))
                m_MethodNameCbo.Items.Add(newMethodName);
        }

        #endregion

        #region implementation methods
        private void m_NetworkNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // For example, with m_MaxNets of 25 and an entry of 30, the rollout tip is set to
            // error, its text becomes m_ErrorText's text formatted with 25, and the focus change
            // is cancelled.
            if (NetworkNumber > m_MaxNets)
            {
                RolloutInfo rollOutTipinfo = RolloutInfo.GetRollOutInfo(this.m_NetworkNumber);
                if (rollOutTipinfo != null)
                {
                    rollOutTipinfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                    rollOutTipinfo.ErrorText = string.Format(m_ErrorText.Text, m_MaxNets);

                    // The rollout info found for the control replaces the instance created in
                    // InitializeComponent.
                    this.m_RollOutTipInfo = rollOutTipinfo;
                    this.m_RollOutTipInfo.SetRollout(this.m_NetworkNumber);
                }

                e.Cancel = true;
            }
        }
        private void m_LineNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A limit of -1, the value when no maximum was passed in, turns this check off.
            if (LineNumber > m_MaxLines && m_MaxLines != -1)
            {
                e.Cancel = true;
            }
        }
        #endregion

        #region Controls initialization

        /// <summary> 
        /// Releases all resources used by this instance.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		
        /// <summary>
        /// This method is required to support the .NET Framework Designer, it is
        /// its contents may not be modified by the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GotoNetworkLineDialog));
            this.m_NetworkNumber = new NumericUpDown();
            this.m_LineNumber = new NumericUpDown();
            this.m_MethodNameCbo = new ComboBox();
            this.labelLineNr = new Label();
            this.labelNetwork = new Label();
            this.labelMethod = new Label();
            this.panel1 = new Panel();
            this.m_ErrorText = new Label();
            this.m_OKButton = new Button();
            this.m_CancelButton = new Button();
            this.m_RollOutTipInfo = new RolloutInfo();
            ((System.ComponentModel.ISupportInitialize)(this.m_NetworkNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LineNumber)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
            resources.ApplyResources(this.labelNetwork, "labelNetwork");
            this.labelNetwork.Name = "labelNetwork";
            Size size = this.labelNetwork.Size;
            size.Width += 20;
            this.labelNetwork.Size = size;

            this.m_NetworkNumber.DisplayContextMenu = true;
            resources.ApplyResources(this.m_NetworkNumber, "m_NetworkNumber");
            this.m_NetworkNumber.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.m_NetworkNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NetworkNumber.Modified = true;
            this.m_NetworkNumber.Name = "m_NetworkNumber";
            m_RollOutTipInfo.SetRollout(this.m_NetworkNumber);
            this.m_NetworkNumber.ShouldValidateValue = true;
            this.m_NetworkNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NetworkNumber.Validating += new System.ComponentModel.CancelEventHandler(this.m_NetworkNumber_Validating);
            Point pnt = this.m_NetworkNumber.Location;
            pnt.Offset(20, 0);
            this.m_NetworkNumber.Location = pnt;

            resources.ApplyResources(this.labelMethod, "labelMethod");
            this.labelMethod.Name = "labelMethod";
            size = this.labelMethod.Size;
            size.Width += 20;
            this.labelMethod.Size = size;

            this.m_MethodNameCbo.AutoCompleteMode = AutoCompleteMode.None;
            this.m_MethodNameCbo.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.m_MethodNameCbo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_MethodNameCbo.Sorted = true;
            this.m_MethodNameCbo.ImageList = null;
            this.m_MethodNameCbo.MultiLanguageText = null;
            this.m_MethodNameCbo.DisplayContextMenu = true;
            resources.ApplyResources(this.m_MethodNameCbo, "m_MethodNameCbo");
            this.m_MethodNameCbo.Name = "m_MethodNameCbo";
            m_RollOutTipInfo.SetRollout(this.m_MethodNameCbo);
            pnt = this.m_MethodNameCbo.Location;
            pnt.Offset(20, 0);
            this.m_MethodNameCbo.Location = pnt;

            resources.ApplyResources(this.labelLineNr, "labelLineNr");
            this.labelLineNr.Name = "labelLineNr";
            size = this.labelLineNr.Size;
            size.Width += 20;
            this.labelLineNr.Size = size;

            this.m_LineNumber.DisplayContextMenu = true;
            resources.ApplyResources(this.m_LineNumber, "m_LineNumber");
            this.m_LineNumber.Maximum = new decimal(new int[] {
            20000,
            0,
            0,
            0});
            this.m_LineNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_LineNumber.Modified = true;
            this.m_LineNumber.Name = "m_LineNumber";
            m_RollOutTipInfo.SetRollout(this.m_LineNumber);
            this.m_LineNumber.ShouldValidateValue = true;
            this.m_LineNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_LineNumber.Validating += new System.ComponentModel.CancelEventHandler(this.m_LineNumber_Validating);
            pnt = this.m_LineNumber.Location;
            pnt.Offset(20, 0);
            this.m_LineNumber.Location = pnt;
            int lastControlRightEdge = this.m_LineNumber.Location.X + this.m_LineNumber.Size.Width;

            resources.ApplyResources(this.m_ErrorText, "m_ErrorText");
            this.m_ErrorText.Name = "m_ErrorText";

            resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
            this.m_CancelButton.DialogResult = DialogResult.Cancel;
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.UseMnemonic = false;
            this.m_CancelButton.Location = new Point(318, 11);
            this.m_CancelButton.Size = new Size(83, 20);
            
            int deltaOkAndCancelButtons = 
                this.m_CancelButton.Location.X + m_CancelButton.Size.Width - lastControlRightEdge;
            pnt = new Point(lastControlRightEdge - this.m_CancelButton.Size.Width, this.m_CancelButton.Location.Y);
            this.m_CancelButton.Location = pnt;

            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseMnemonic = false;
            this.m_OKButton.Location = new Point(229, 11);
            this.m_OKButton.Size = new Size(83, 20);

            pnt = new Point(this.m_OKButton.Location.X - deltaOkAndCancelButtons, this.m_OKButton.Location.Y);
            this.m_OKButton.Location = pnt;

            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Width -= deltaOkAndCancelButtons;
            this.panel1.BackColor = Color.FromArgb(178,178,178);
            this.panel1.Controls.Add(this.m_ErrorText);
            this.panel1.Controls.Add(this.m_OKButton);
            this.panel1.Controls.Add(this.m_CancelButton);
            this.panel1.Name = "panel1";
            m_RollOutTipInfo.AccessibleName = "";
            m_RollOutTipInfo.AutoShow = true;

            this.AcceptButton = this.m_OKButton;
            
            resources.ApplyResources(this, "$this");
            this.Width -= deltaOkAndCancelButtons;
            this.CancelButton = this.m_CancelButton;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_LineNumber);
            this.Controls.Add(this.m_NetworkNumber);
            this.Controls.Add(this.m_MethodNameCbo);
            this.Controls.Add(this.labelNetwork);
            this.Controls.Add(this.labelLineNr);
            this.Controls.Add(this.labelMethod);
            this.Name = "GotoNetworkLineDialog";

            ((System.ComponentModel.ISupportInitialize)(this.m_NetworkNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LineNumber)).EndInit();

            // there is no very more elegant way to adjust the dialog based on the mode
            if (m_DialogMode == DialogMode.LineOnly)
            {
                Rectangle linelabelBounds = new Rectangle(
                    this.labelNetwork.Location, 
                    this.labelNetwork.Size);
                Rectangle linecontrolbounds = new Rectangle(
                    this.m_NetworkNumber.Location,
                    this.m_NetworkNumber.Size);

                int shift = this.labelLineNr.Location.Y - this.labelNetwork.Location.Y;

                this.labelLineNr.Location = linelabelBounds.Location;
                this.labelLineNr.Size = linelabelBounds.Size;

                this.m_LineNumber.Location = linecontrolbounds.Location;
                this.m_LineNumber.Size = linecontrolbounds.Size;
                this.m_NetworkNumber.Validating -= new System.ComponentModel.CancelEventHandler(this.m_NetworkNumber_Validating);

                this.Controls.Remove(this.labelNetwork);
                this.Controls.Remove(this.m_NetworkNumber);
                this.Controls.Remove(this.labelMethod);
                this.Controls.Remove(this.m_MethodNameCbo);
                this.Height -= shift;
            }
            if (m_DialogMode == DialogMode.MethodLine)
            {
                this.m_NetworkNumber.Validating -= new System.ComponentModel.CancelEventHandler(this.m_NetworkNumber_Validating);
                this.Controls.Remove(this.labelNetwork);
                this.Controls.Remove(this.m_NetworkNumber);
                this.SizeGripStyle = SizeGripStyle.Show;
                this.m_MethodNameCbo.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                this.Width += 80;
            }
            else
            {
                this.Controls.Remove(this.labelMethod);
                this.Controls.Remove(this.m_MethodNameCbo);
            }

            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Members
        private DialogMode m_DialogMode;
        private System.ComponentModel.IContainer components;
        private NumericUpDown m_NetworkNumber;
        private NumericUpDown m_LineNumber;
        private ComboBox m_MethodNameCbo;
        private Label labelLineNr;
        private Label labelNetwork;
        private Label labelMethod;
        private Panel panel1;
        private Button m_OKButton;
        private Button m_CancelButton;
        private RolloutInfo m_RollOutTipInfo;
        private Label m_ErrorText;
        /// <summary>
        /// Used by the network check when no constructor sets a limit.
        /// </summary>
        private int m_MaxNets = 1;
        /// <summary>
        /// -1 means there is no upper line limit for validation.
        /// </summary>
        private int m_MaxLines = -1;
        #endregion
    }
}
