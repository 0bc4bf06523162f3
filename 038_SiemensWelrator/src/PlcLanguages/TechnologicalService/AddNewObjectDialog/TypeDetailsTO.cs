/*
 * A user control that shows a technology object type's name, icon and description, and lets the
 * user pick its block number either automatically or by hand. Initialize fills the fields from a
 * named parameter collection and seeds the number with the first free block number from the block
 * service. With fewer than two parameters it shows only a read-only description and disables every
 * number input. The up-down callbacks step to the next or previous free number. ValidateTONumber
 * checks each entry against the target's supported range and against existing blocks, and stores
 * the message in m_ErrMsg. The numeric box's back color serves as the error flag that the
 * callbacks, the tooltip logic and GetControlState read.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Automation.UI.Theming;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog
{
    ///////////////////////////////////////////////////////////
    //                                                       //
    //         +-  radioButtonManual                         //
    //        /| +-  numericUpDownNumber    <Up-Down-Ctrl>  //
    // Number-+                             <callbacks>     //
    //        \| <Up-Down-Button>                            //
    //         +-  radioButtonAutomatic                      //
    //                                                       //
    // Type +------+                                         //
    //      |      | <<< Graphbox                            //
    //      +------+                                         //
    //                                                       //
    // Description                                           //
    // +---------------------------------------------------+ //
    // |                                                   | //
    // |                                                   | //
    // +---------------------------------------------------+ //
    //                                                       //
    ///////////////////////////////////////////////////////////
    
    /// <summary>
    /// Control to configure the number of a new 
    /// technology object.
    /// </summary>
	internal class TypeDetailsTO : UserControl, ITypeDetailsTO
	{
		private IContainer components = null;
        private RadioButton radioButtonAutomatic;
        private RadioButton radioButtonManual;
        private Label labelDescription;
        private Label labelNumber;
        private Label labelType;
        private TextBox richTextBoxContent;
		private TextBox textBoxToType;
        private NumericUpDown numericUpDownNumber;
		private GraphicsContainer graphBox;
        /// <summary>
        /// Source of free block numbers for every search in this control; it stays null when the
        /// constructor receives null.
        /// </summary>
        private IBlockService BlockService { get; set; }
		#region members
		/// <summary>
		/// Display tip if unvalid Block nunber.
		/// </summary>
		private string m_ErrMsg = string.Empty;
		/// <summary>
		/// Tip for text box to type.
		/// </summary>
		private RolloutInfo m_RolloutTipInfo = new RolloutInfo();
		/// <summary>
		/// Block class passed to every free-number search, range lookup and duplicate check in this
		/// control.
		/// </summary>
		private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass m_BlockType = BlockClass.TypeObject;
		/// <summary>
		/// White background for a valid number; the code sets only this color or the error color,
		/// and comparing against m_ColorError decides the state.
		/// </summary>
		private Color m_ColorOK = Color.FromArgb(255, 255, 255); 
		/// <summary>
		/// Themed error background; while the numeric box carries it, the up-down callbacks restart
		/// from the first free number and GetControlState fails without revalidating.
		/// </summary>
		private Color m_ColorError = ThemeManager.Instance.GetTheme().Color.GridErrorInput;
		/// <summary>
		/// Folder whose target info supplies both the supported block number range and the lookup
		/// used to detect duplicates.
		/// </summary>
		private Siemens.Automation.ObjectFrame.ICoreObject m_TOFolder = null;
		/// <summary>
		/// Default block number,'s maximum value.
		/// </summary>
		private const int s_MaximumBlockNumber = 65535;
		/// <summary>
		/// Default block number, s minimum value.
		/// </summary>
		private const int s_MinimumBlockNumber = 1;
		#endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
		public TypeDetailsTO(Siemens.Automation.ObjectFrame.ICoreObject TOFolder, IBlockService blockService)
		{
			// Layout stays suspended while texts, fields and the graph box are set, and resumes
			// once at the end.
			SuspendLayout();
			InitializeComponent();
            UIHelper.ApplyFix(Controls);
            // Captions are assigned after InitializeComponent as localized strings keyed by this
            // control's own type.
            labelType.MultiLanguageText = new MultiLanguageString("labelType.Text", GetType());
            labelNumber.MultiLanguageText = new MultiLanguageString("labelNumber.Text", GetType());
            radioButtonManual.MultiLanguageText = new MultiLanguageString("radioButtonManual.Text", GetType());
            radioButtonAutomatic.MultiLanguageText = new MultiLanguageString("radioButtonAutomatic.Text", GetType());
            labelDescription.MultiLanguageText = new MultiLanguageString("labelDescription.Text", GetType());
			// A null folder or service leaves the field at its default null.
			if (null != TOFolder)
				m_TOFolder = TOFolder;
            if(null != blockService)
                BlockService = blockService;
			// Initialisize graph box. 
			graphBox.Location = new Point(87, 1);
			// The icon box is fixed at 16 by 16 pixels at position 87,1 and never resizes or draws
			// a focus line.
			graphBox.Size = new Size(16, 16);
			graphBox.ResizeMode = GraphicsContainerResizeModes.NoResize;
			graphBox.CanDrawFocusLine = false;
			ResumeLayout();
		}
		#endregion

        #region Overrides
        /// <summary>
        /// Overrides on back color changed.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            // Does nothing while disposing, so the child text box is not touched during teardown.
            if (Disposing)
                return;
            
            base.OnBackColorChanged(e);

            // Keeps the read-only description box on the same background as the control.
            richTextBoxContent.BackColor = this.BackColor;
        }
        #endregion

        #region CallBacks
        /// <summary>
        /// Callback function of radiobuton radiobuttonAutomatic and radiobuttonManual.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments</param>
        private void radioButtonAutomatic_CheckedChanged(object sender, EventArgs e)
        {
            // When Automatic becomes checked, the first free number from 1 is filled in, the box
            // is locked and any error color is cleared; when it is unchecked, the box becomes
            // editable again.
            if (radioButtonAutomatic.Checked)
            {
                numericUpDownNumber.Text = BlockService.GetNextFreeBlockNumber(m_TOFolder, m_BlockType, 1).ToString();
                numericUpDownNumber.Enabled = false;
                if (numericUpDownNumber.BackColor.Equals(m_ColorError))
                {
                    numericUpDownNumber.BackColor = m_ColorOK;
                }
            }
            else
            {
                numericUpDownNumber.Enabled = true;
            }
        }

        #region Up-Down-Callbacks
        private void numericUpDownNumber_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // If a minus sign appears after the first character, every minus sign is stripped; a
            // leading minus alone is left in place.
            string strNumber = numericUpDownNumber.Text;
            if (strNumber.IndexOf("-") > 0)
            {
                strNumber = strNumber.Replace("-", String.Empty);
                numericUpDownNumber.Text = strNumber;
            }

            // Only Return triggers validation; other keys get just the minus cleanup.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                if (false == ValidateTONumber())
                {
                    numericUpDownNumber.BackColor = m_ColorError;
                }
                else
                {
                    numericUpDownNumber.BackColor = m_ColorOK;
                }
                // m_ErrMsg is empty after a successful validation, so this call hides the tip on
                // success and shows the message on failure.
                DisplayErrorToolTip(m_ErrMsg);
                numericUpDownNumber.Focus();
            }
        }
        private void numericUpDownNumber_Enter(object sender, EventArgs e)
        {
            // Shows the stored message again on entry only while the box still carries the error
            // color.
            if (numericUpDownNumber.BackColor == m_ColorError)
            {
                DisplayErrorToolTip(m_ErrMsg);
            }
        }

        private void numericUpDownNumber_Leave(object sender, EventArgs e)
        {
            // Leaving revalidates and sets the color but always hides the tip, so the message
            // returns only when the box is entered again.
            if (false == ValidateTONumber())
            {
                numericUpDownNumber.BackColor = m_ColorError;
            }
            else
            {
                numericUpDownNumber.BackColor = m_ColorOK;
            }
            DisplayErrorToolTip(null);
        }

        /// <summary>
        /// Callback function of numeric up-down control. 
        /// </summary>
        /// <returns>Next free block number.</returns>
        private string numericUpDownNumber_Increment()
        {
            // Searches for the next free number above the current value. In the error state the
            // search restarts at 1. Example: a value of 10 asks the service for the first free
            // number from 11.
            int nextBlockNr = 0;
            if (numericUpDownNumber.BackColor != m_ColorError)
            {
                nextBlockNr = BlockService.GetNextFreeBlockNumber(m_TOFolder, m_BlockType, (int)numericUpDownNumber.Value + 1);
                // A result below 1 wraps the search around to start from 1.
                if(nextBlockNr < s_MinimumBlockNumber)
                    nextBlockNr = BlockService.GetNextFreeBlockNumber(m_TOFolder, m_BlockType, 1);
                // If the found number lies outside what the target supports for this block class,
                // the search runs again from the lower end of the supported range.
                var mdd = m_TOFolder.GetTargetInfo().MDD.EditAttributes;
                if (!mdd.IsSupported(m_BlockType, nextBlockNr))
                    nextBlockNr = BlockService.GetNextFreeBlockNumber(m_TOFolder, m_BlockType, mdd.GetBlockNumberRange(m_BlockType).MinValue);
            }
            else
	        {
                nextBlockNr = BlockService.GetNextFreeBlockNumber(m_TOFolder, m_BlockType, 1);
            }
            // The chosen number is written as text and validated like a typed entry, and the same
            // string is returned to the up-down control.
            numericUpDownNumber.Text = nextBlockNr.ToString();
            if (false == ValidateTONumber())
            {
                numericUpDownNumber.BackColor = m_ColorError;
            }
            else
            {
                numericUpDownNumber.BackColor = m_ColorOK;
            }
            DisplayErrorToolTip(m_ErrMsg);
            return nextBlockNr.ToString();
        }

        /// <summary>
        /// Callback function of numeric up-down control. 
        /// </summary>
        /// <returns>Prev free block number.</returns>
        private string numericUpDownNumber_Decrement()
        {
            int prevBlockNr;
            if (numericUpDownNumber.BackColor != m_ColorError)
            {
                // Mirrors the increment downward: searches for a previous free number starting at
                // the current value minus one.
                prevBlockNr = BlockService.GetPreviousFreeBlockNumber(m_TOFolder, m_BlockType, (int)numericUpDownNumber.Value - 1);
                // A result below 1 wraps to a downward search from 65535. Only in this wrap case
                // is the result checked against the target's range, falling back to a search from
                // the range maximum.
                if (prevBlockNr < s_MinimumBlockNumber)
                {
                    prevBlockNr = BlockService.GetPreviousFreeBlockNumber(m_TOFolder, m_BlockType, s_MaximumBlockNumber);
                    var mdd = m_TOFolder.GetTargetInfo().MDD.EditAttributes;
                    if (!mdd.IsSupported(m_BlockType, prevBlockNr))
                        prevBlockNr = BlockService.GetPreviousFreeBlockNumber(m_TOFolder, m_BlockType, mdd.GetBlockNumberRange(m_BlockType).MaxValue);
                }
            }
            else
            {
                // In the error state the decrement, like the increment, jumps to the first free
                // number from 1 rather than a previous one.
                prevBlockNr = BlockService.GetNextFreeBlockNumber(m_TOFolder, m_BlockType, 1);
            }
            numericUpDownNumber.Text = prevBlockNr.ToString();
            if (false == ValidateTONumber())
            {
                numericUpDownNumber.BackColor = m_ColorError;
            }
            else
            {
                numericUpDownNumber.BackColor = m_ColorOK;
            }
            DisplayErrorToolTip(m_ErrMsg);
            return prevBlockNr.ToString();
        }
        #endregion
        #endregion

        #region Interface ITypeDetailsTO
        /// <summary>
        /// Initialization member function. 
        /// </summary>
        /// <param name="parameters">Function params.</param>
        public void Initialize(NameObjectCollection parameters)
        {
            Object obj;
            if (2 > parameters.Count)//which indicates that it is upgrade/downgrade. 
            {
                // In this case only the folder description is shown; no type name, icon or
                // starting number is set, and all three number inputs are disabled.
                obj = parameters["ToFolderDescrpt"];
                if (null != obj)
                {
                    richTextBoxContent.Text = obj.ToString();
                    richTextBoxContent.Refresh();
                }

                radioButtonAutomatic.Enabled = false;
                radioButtonManual.Enabled = false;
                numericUpDownNumber.Enabled = false;

                return;
            }

            obj =  parameters["TypeName"];
            if (null != obj)
            {
                textBoxToType.Text = obj.ToString();
                textBoxToType.Refresh();
            }

            obj = parameters["Icon"];
            if (null != obj)
            {
                // An Icon is converted to a bitmap and then disposed here. Bitmap and other Image
                // values are assigned as given.
                if (obj is Icon)
                {
                    Icon typeIcon = (Icon)obj;
                    graphBox.Image = typeIcon.ToBitmap();
                    typeIcon.Dispose();
                }
                else if (obj is Bitmap)
                {
                    graphBox.Image = (Bitmap)obj;
                }
                else if (obj is Image)
                {
                    graphBox.Image = (Image)obj;
                }
            }

            obj = parameters["Description"];
            if (null != obj)
            {
                richTextBoxContent.Text = obj.ToString();
            }

            // Automatic numbering is the default state.
            radioButtonAutomatic.Checked = true;
            numericUpDownNumber.Increment = 1;
            numericUpDownNumber.MultipleIncrementValue = false;
            // The control's own bounds span the full Int32 range, so range checks are left to
            // ValidateTONumber; MaxLength 9 keeps typed digits within Int32, since 999999999 is
            // below 2147483647.
            numericUpDownNumber.Minimum = Int32.MinValue;
            numericUpDownNumber.Maximum = Int32.MaxValue;
            numericUpDownNumber.MaxLength = 9;
            // Routes the up and down buttons to the free-number search callbacks above.
            numericUpDownNumber.AddUpDownCallbacks(numericUpDownNumber_Increment, numericUpDownNumber_Decrement);
            // Seeds the box with the first free number searched from 1.
            numericUpDownNumber.Text = BlockService.GetNextFreeBlockNumber(m_TOFolder, m_BlockType, 1).ToString();
        }

        /// <summary>
        /// Remove method.
        /// </summary>
        public void Remove()
        {
            // Runs the Dispose override below, which also disposes the numeric box.
            Dispose();
        }

        /// <summary>
        /// Get control state.
        /// </summary>
        /// <returns>True if no error. False if error state.</returns>
        public bool GetControlState()
        {
            // Delegates to GetControlErrorState, which moves focus to the numeric box on failure.
            return GetControlErrorState();
        }

        /// <summary>
        /// Get current block number
        /// </summary>
        /// <returns>Block number</returns>
        public int GetCurrentBlockNumber()
        {
            // Returns -1 when the number is invalid. Otherwise the text is converted; validation
            // has just parsed it as an Int32.
            if (GetControlErrorState())
                return Convert.ToInt32(numericUpDownNumber.Text);
            return -1;
        }

        /// <summary>
        /// Get automatic renumbering.
        /// </summary>
        /// <returns>True if set automatic numbering. False if not set.</returns>
        public bool GetAutomaticRenumbering()
        {
            return radioButtonAutomatic.Checked;
        }
        #endregion

        /// <summary>
        /// Method to get control state.
        /// </summary>
        /// <returns>Returns true if no error.</returns>
        private bool GetControlErrorState()
        {
            // The color flag is checked first, and short-circuiting skips ValidateTONumber while
            // the error color is set. Otherwise a fresh validation must also pass, so a number
            // that is now taken fails too. On any failure, focus goes to the numeric box.
            if ((false == numericUpDownNumber.BackColor.Equals(m_ColorError)) &&
                ValidateTONumber())
            {
                return true;
            }
            numericUpDownNumber.Focus();
            return false;
        }

        private void DisplayErrorToolTip(string msg)
        {
            // A null or empty message hides the tip; otherwise the message appears as an error
            // tip, 300 pixels wide, on the numeric box.
            if (!String.IsNullOrEmpty(msg))
            {
                m_RolloutTipInfo.ErrorText = msg;
                m_RolloutTipInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                m_RolloutTipInfo.RolloutWidth = 300;
                m_RolloutTipInfo.ShowRollOutTip(numericUpDownNumber);
            }
            else
            {
                m_RolloutTipInfo.HideRollOutTip();
            }
        }

        /// <summary>
        /// Method to validate TO number.
        /// </summary>
        /// <returns>Returns true if no error.</returns>
        private bool ValidateTONumber()
        {
            bool returnValue = false;
            Int32 blockNumber = 0;
            // Unparsable text leaves blockNumber at 0, which still goes through the support check;
            // either failure produces the range message.
            bool isNumber = Int32.TryParse(this.numericUpDownNumber.Text, out blockNumber);
            ITargetInfoContainer tiContainer = m_TOFolder.GetTargetInfo();
            IMDDServiceEdit mddEdit = tiContainer.MDD.EditAttributes;
            bool isSupported = mddEdit.IsSupported(m_BlockType, blockNumber);
            if (isNumber && isSupported)
            {
                // Any existing block with this class and number makes the entry a duplicate.
                // Example: typing 5 when a block of this class already uses 5 gives the
                // block-exists message and false.
                int noOfDupTypes = tiContainer.Lookup.FindBlocksByAddress(m_BlockType, blockNumber).Count;

                if (noOfDupTypes > 0)
                {
                    returnValue = false;
                    var ml = new MultiLanguageString("MsgBlockNumberExist", Assembly.GetExecutingAssembly().GetName().Name,
                        "Siemens.Simatic.PlcLanguages.TechnologicalService.Resource");
                    m_ErrMsg = ml.ToString();
                }
                else
                {
                    returnValue = true;
                    m_ErrMsg = string.Empty;
                }
            }
            else
            {
                returnValue = false;
                // The range message is filled with the target's minimum and maximum for this block
                // class.
                MDDMinMax minMax = mddEdit.GetBlockNumberRange(m_BlockType);
                var ml = new MultiLanguageString("MsgInvalidBlockNumber", Assembly.GetExecutingAssembly().GetName().Name,
                    "Siemens.Simatic.PlcLanguages.TechnologicalService.Resource", minMax.MinValue.ToString(), minMax.MaxValue.ToString());
                m_ErrMsg = ml.ToString();
            }

            return returnValue;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The numeric box is disposed explicitly and set to null, in addition to the
                // components container.
                if (numericUpDownNumber != null)
                {
                    numericUpDownNumber.Dispose();
                    numericUpDownNumber = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeDetailsTO));
            this.labelNumber = new Siemens.Automation.UI.Controls.Label();
            this.radioButtonAutomatic = new Siemens.Automation.UI.Controls.RadioButton();
            this.radioButtonManual = new Siemens.Automation.UI.Controls.RadioButton();
            this.numericUpDownNumber = new Siemens.Automation.UI.Controls.NumericUpDown();
            this.labelDescription = new Siemens.Automation.UI.Controls.Label();
            this.labelType = new Siemens.Automation.UI.Controls.Label();
            this.richTextBoxContent = new Siemens.Automation.UI.Controls.TextBox();
            this.textBoxToType = new Siemens.Automation.UI.Controls.TextBox();
            this.graphBox = new Siemens.Automation.UI.Controls.GraphicsContainer();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).BeginInit();
            this.SuspendLayout();
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
            // 
            // labelNumber
            // 
            resources.ApplyResources(this.labelNumber, "labelNumber");
            this.labelNumber.Name = "labelNumber";
            // 
            // radioButtonAutomatic
            // 
            resources.ApplyResources(this.radioButtonAutomatic, "radioButtonAutomatic");
            this.radioButtonAutomatic.AccessibleRole = System.Windows.Forms.AccessibleRole.RadioButton;
            this.radioButtonAutomatic.AreaRectangle = new System.Drawing.Rectangle(0, 0, 138, 18);
            this.radioButtonAutomatic.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Double;
            this.radioButtonAutomatic.Name = "radioButtonAutomatic";
            this.radioButtonAutomatic.CheckedChanged += new System.EventHandler(this.radioButtonAutomatic_CheckedChanged);
            this.radioButtonAutomatic.Size = new System.Drawing.Size(138, 18);
            this.radioButtonAutomatic.TabStop = true;
            // 
            // radioButtonManual
            // 
            resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
            this.radioButtonManual.AccessibleRole = System.Windows.Forms.AccessibleRole.RadioButton;
            this.radioButtonManual.AreaRectangle = new System.Drawing.Rectangle(0, 0, 138, 18);
            this.radioButtonManual.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Double;
            this.radioButtonManual.Name = "radioButtonManual";
            this.radioButtonManual.Size = new System.Drawing.Size(138, 18);
            this.radioButtonManual.TabStop = true;
            // 
            // numericUpDownNumber
            // 
            resources.ApplyResources(this.numericUpDownNumber, "numericUpDownNumber");
            this.numericUpDownNumber.AccessibleRole = System.Windows.Forms.AccessibleRole.SpinButton;
            this.numericUpDownNumber.DisplayContextMenu = true;
            this.numericUpDownNumber.Modified = false;
            this.numericUpDownNumber.Name = "numericUpDownNumber";
            this.numericUpDownNumber.PromptText = null;
            this.numericUpDownNumber.ShouldValidateValue = true;
            this.numericUpDownNumber.ShowPromptText = false;
            this.numericUpDownNumber.ShowUnitText = false;
            this.numericUpDownNumber.UnitText = null;
            this.numericUpDownNumber.Enter += new System.EventHandler(this.numericUpDownNumber_Enter);
            this.numericUpDownNumber.Leave += new System.EventHandler(this.numericUpDownNumber_Leave);
            this.numericUpDownNumber.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numericUpDownNumber_KeyUp);
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.labelType.Name = "labelType";
            // 
            // richTextBoxContent
            // 
            resources.ApplyResources(this.richTextBoxContent, "richTextBoxContent");
            this.richTextBoxContent.BorderWidth = new Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth(0, 0, 0, 0);
            this.richTextBoxContent.Multiline = true;
            this.richTextBoxContent.Name = "richTextBoxContent";
            this.richTextBoxContent.WordWrap = true;
            this.richTextBoxContent.ReadOnly = true;
            this.richTextBoxContent.TabStop = false;
            // 
            // textBoxToType
            // 
            resources.ApplyResources(this.textBoxToType, "textBoxToType");
            this.textBoxToType.Name = "textBoxToType";
            this.textBoxToType.TabStop = false;
            this.textBoxToType.ReadOnly = true;
            this.textBoxToType.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            // 
            // graphBox
            // 
            this.graphBox.Name = "graphBox";
            this.graphBox.AccessibleName = "acgraphBox";
            this.graphBox.TabStop = false;
            // 
            // TypeDetailsTO
            // 
            this.Controls.Add(this.graphBox);
            this.Controls.Add(this.textBoxToType);
            this.Controls.Add(this.richTextBoxContent);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelNumber);
            this.Controls.Add(this.radioButtonAutomatic);
            this.Controls.Add(this.radioButtonManual);
            this.Controls.Add(this.numericUpDownNumber);
            resources.ApplyResources(this, "$this");
            this.Name = "TypeDetailsTO";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
	}
}
