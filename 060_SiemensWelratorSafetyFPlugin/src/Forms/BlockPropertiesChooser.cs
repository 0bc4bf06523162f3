/*
 * Modal dialog that shows an F-block's name, number, library version GUID and related block, and
 * lets the user choose a new identity, name and number for it. The caller calls SetBlock and may
 * set Identity before showing it. After it closes, the DialogResult of the pressed button (OK,
 * Ignore, Abort or Yes), plus Operation, tells what was chosen. Identity, NewBlockName,
 * NewBlockNumber and UsedInFProgram then read the entered values back from the controls. Picking
 * or typing a name refills role, origin, group and version from the identity derived from that
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Automation.UI.Dpi;
using System.Globalization;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
	public class BlockPropertiesChooser : Form
    {
        public BlockPropertiesChooser()
		{
			InitializeComponent();
            // Must follow InitializeComponent, which adds the version box's only item, "1".
            m_VersionBox.SelectedIndex = 0;
            m_NameBox.DataSource = Enum.GetValues(typeof(BlockName));
            m_RoleBox.DataSource = Enum.GetValues(typeof(BlockMainRole));
            m_OriginBox.DataSource = Enum.GetValues(typeof(BlockOrigin));
            m_GroupBox.DataSource = Enum.GetValues(typeof(BlockGroup));
		}

        /// <summary>
        /// Only DeleteButton_Click sets this, so it keeps the enum's default value unless Delete
        /// was pressed.
        /// </summary>
        public SpecialOperations Operation { get; private set; }

        /// <exception cref="System.InvalidOperationException">Can not convert identity.</exception>
        public FBlockIdentity Identity
        {
            // Each combo's text is parsed back to its enum member by name, and the version text is
            // parsed as an integer. Text that matches no member, or a version that is not a
            // number, makes the parse throw, and that is rethrown wrapped as
            // InvalidOperationException.
            get 
            {
                try
                {
                    return new FBlockIdentity(
                        Parse<BlockMainRole>(m_RoleBox.Text), 
                        Parse<BlockOrigin>(m_OriginBox.Text), 
                        Parse<BlockGroup>(m_GroupBox.Text), 
                        Parse<BlockName>(m_NameBox.Text),
                        Int32.Parse(m_VersionBox.Text));
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Can not convert identity.", ex);
                }
            }
            set 
            {
                // A null value leaves the boxes as they are. SetName goes first because changing
                // the name selection fires NameBoxTextUpdate, which overwrites role, origin, group
                // and version with the name's defaults. The later setters then restore the given
                // values.
                if (value != null)
                {
                    SetName(value.BlockName);
                    SetRole(value.Role);
                    SetOrigin(value.Origin);
                    SetGroup(value.Group);
                    SetVersion(value.Version);
                }
            }
        }

        public String NewBlockName
        {
            get { return m_BlockNameBox.Text; }
        }

        public Int32 NewBlockNumber
        {
            // Throws if the text is not a valid Int32. UpdateSaveEnabled checks the same culture
            // and style, so the parse succeeds whenever Save was enabled.
            get { return Int32.Parse(m_BlockNumberBox.Text, CultureInfo.InvariantCulture); }
        }

        public bool UsedInFProgram
        {
            get { return m_UsedF_Program.Checked; }
        }

        public void SetBlock(IFBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            m_NameLabel.Text = block.BlockName + " [" + block.AbsoluteName + "]";
            // Setting these two texts raises TextChanged, which runs UpdateSaveEnabled, so the
            // Save button reflects the initial values.
            m_BlockNameBox.Text = block.BlockName;
            m_BlockNumberBox.Text = block.BlockNumber.ToString(CultureInfo.InvariantCulture);

            m_OriginalBlockName.Text = block.OriginalBlockName;
            System.Guid version_guid;
            // The label stays empty when the block has no library version GUID.
            m_VersionIdLabel.Text = block.TryGetVersionGuidOfLibraryBlock(out version_guid) ? version_guid.ToString() : "";
            
            AssignAssociatedBlock(block);

            m_UsedF_Program.Checked = block.UsedInFProgram;
        }

        private void AssignAssociatedBlock(IFBlock block)
        {
            // "--" is shown when there is no related block.
            string strName = "--";
            string strOriginal = "--";

            IFBlock associatedBlock;
            if (TryGetAssociatedBlock(block, out associatedBlock))
            {
                strName = associatedBlock.BlockName + " [" + associatedBlock.AbsoluteName + "]";
                strOriginal = associatedBlock.OriginalBlockName;
            }
            m_AssociatedBlockName.Text = strName;
            m_AssociatedOriginalBlockName.Text = strOriginal;
        }

        private Boolean TryGetAssociatedBlock(IFBlock block, out IFBlock associatedBlock)
        {
            associatedBlock = null;
            // A coded block with a plain partner yields the plain block's FBlock. Otherwise a
            // plain block with a coded partner yields the coded one. Any other case returns false
            // with null.
            IFCodedBlock ifCodedBlock = block.FBlockExtension as IFCodedBlock;
            IFPlainBlock ifPlainBlock = block.FBlockExtension as IFPlainBlock;
            if (ifCodedBlock != null && ifCodedBlock.HasPlainBlock)
            {
                associatedBlock = ifCodedBlock.PlainBlock.FBlock;
            }
            else if (ifPlainBlock != null && ifPlainBlock.HasCodedBlock)
            {
                associatedBlock = ifPlainBlock.CodedBlock.FBlock;
            }
            return associatedBlock != null;
        }

        private T Parse<T>(String value)
        {
            // Case-sensitive. Numeric strings are also accepted.
            return (T)Enum.Parse(typeof(T), value);
        }

        private void NameBoxTextUpdate(object sender, EventArgs e)
        {
            try
            {
                // While the user types, the text is often partial and fails to parse; the
                // exception is swallowed. Undefined leaves the other boxes unchanged.
                BlockName name = (BlockName)Enum.Parse(typeof(BlockName), m_NameBox.Text);
                if (name != BlockName.Undefined)
                {
                    // An identity built from the name alone supplies the role, origin, group and
                    // version to show.
                    FBlockIdentity identity = new FBlockIdentity(name);
                    SetRole(identity.Role);
                    SetOrigin(identity.Origin);
                    SetGroup(identity.Group);
                    SetVersion(identity.Version);
                }
            }
            catch (Exception)
            {
                //eat up exception
            }
        }

        private void SetVersion(int version)
        {
            // Set as text rather than by index, so versions other than the listed "1" can still be
            // shown.
            m_VersionBox.Text = string.Format("{0}", version);
        }

        private void SetName(BlockName blockName)
        {
            // IndexOf returns -1 for a value not in the list, which clears the selection.
            m_NameBox.SelectedIndex = m_NameBox.Items.IndexOf(blockName);
        }

        private void SetGroup(BlockGroup blockGroup)
        {
            m_GroupBox.SelectedIndex = m_GroupBox.Items.IndexOf(blockGroup);
        }

        private void SetOrigin(BlockOrigin blockOrigin)
        {
            m_OriginBox.SelectedIndex = m_OriginBox.Items.IndexOf(blockOrigin);
        }

        private void SetRole(BlockMainRole blockMainRole)
        {
            m_RoleBox.SelectedIndex = m_RoleBox.Items.IndexOf(blockMainRole);
        }

		private void NameBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// Selecting from the list follows the same fill-in path as typing.
			NameBoxTextUpdate(this, null);
		}

        private void BlockProperty_TextChanged(object sender, EventArgs e)
        {
            UpdateSaveEnabled();
        }

        private void UpdateSaveEnabled()
        {
            Int32 dummy;
            // Save is enabled only for a name that is non-empty and has no double quote, with a
            // number that fits Int32. For example, "12a" or "99999999999" disables Save.
            m_SaveButton.Enabled = Int32.TryParse(m_BlockNumberBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out dummy) &&
                !m_BlockNameBox.Text.Contains("\"") && m_BlockNameBox.Text.Length > 0;
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            // The button's DialogResult Yes closes the dialog, and this records the delete request
            // for the caller.
            Operation = SpecialOperations.Delete;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (m_Components != null))
            {
                m_Components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer m_Components;

        private GroupBox m_GroupBox1;
        private Label m_VersionIdLabel;
        private Label m_NameLabel;
        private Label m_Label2;
        private Label m_Label1;
        private GroupBox m_GroupBox2;
        private GroupBox m_GroupBox3;
        private FlowLayoutPanel m_FlowMainPanel;
        private Label m_Label7;
        private Label m_Label6;
        private Label m_Label5;
        private Label m_Label4;
        private Label m_Label3;
        private ComboBox m_VersionBox;
        private ComboBox m_GroupBox;
        private ComboBox m_OriginBox;
        private ComboBox m_RoleBox;
        private ComboBox m_NameBox;
        private Button m_Button3;
        private Button m_Button2;
        private Button m_SaveButton;
        private Label m_OriginalBlockName;
        private Label m_Label9;
        private GroupBox m_AssiciatedGroup;
        private Label m_AssociatedOriginalBlockName;
        private Label m_Label11;
        private Label m_AssociatedBlockName;
        private Label m_Label13;
        private TextBox m_BlockNameBox;
        private Label m_Label10;
        private TextBox m_BlockNumberBox;
        private Label m_Label12;
        private CheckBox m_UsedF_Program;
        private Label m_Label8;
        private Button m_DeleteButton;

        /// <summary>
        /// Builds the layout and wires the name and number boxes' TextChanged to Save validation,
        /// the name box's selection and TextUpdate to the identity fill-in, and Delete's click to
        /// Operation. Save, Skip, Abort and Delete close the dialog with OK, Ignore, Abort and Yes.
        /// </summary>
        private void InitializeComponent()
		{
			this.m_GroupBox1 = new System.Windows.Forms.GroupBox();
			this.m_UsedF_Program = new System.Windows.Forms.CheckBox ();
			this.m_Label8 = new System.Windows.Forms.Label();
			this.m_BlockNumberBox = new System.Windows.Forms.TextBox ();
			this.m_Label12 = new System.Windows.Forms.Label();
			this.m_BlockNameBox = new System.Windows.Forms.TextBox ();
			this.m_Label10 = new System.Windows.Forms.Label();
			this.m_OriginalBlockName = new System.Windows.Forms.Label ();
			this.m_Label9 = new System.Windows.Forms.Label ();
			this.m_VersionIdLabel = new System.Windows.Forms.Label ();
			this.m_NameLabel = new System.Windows.Forms.Label ();
			this.m_Label2 = new System.Windows.Forms.Label ();
			this.m_Label1 = new System.Windows.Forms.Label ();
			this.m_GroupBox2 = new System.Windows.Forms.GroupBox ();
			this.m_Button3 = new System.Windows.Forms.Button ();
			this.m_Button2 = new System.Windows.Forms.Button ();
			this.m_SaveButton = new System.Windows.Forms.Button ();
			this.m_GroupBox3 = new System.Windows.Forms.GroupBox ();
			this.m_Label7 = new System.Windows.Forms.Label ();
			this.m_Label6 = new System.Windows.Forms.Label ();
			this.m_Label5 = new System.Windows.Forms.Label ();
			this.m_Label4 = new System.Windows.Forms.Label ();
			this.m_Label3 = new System.Windows.Forms.Label ();
			this.m_VersionBox = new System.Windows.Forms.ComboBox ();
			this.m_GroupBox = new System.Windows.Forms.ComboBox ();
			this.m_OriginBox = new System.Windows.Forms.ComboBox ();
			this.m_RoleBox = new System.Windows.Forms.ComboBox ();
			this.m_NameBox = new System.Windows.Forms.ComboBox ();
			this.m_FlowMainPanel = new System.Windows.Forms.FlowLayoutPanel ();
			this.m_AssiciatedGroup = new System.Windows.Forms.GroupBox ();
			this.m_AssociatedOriginalBlockName = new System.Windows.Forms.Label ();
			this.m_Label11 = new System.Windows.Forms.Label ();
			this.m_AssociatedBlockName = new System.Windows.Forms.Label ();
			this.m_Label13 = new System.Windows.Forms.Label ();
            this.m_DeleteButton = new System.Windows.Forms.Button();
			this.m_GroupBox1.SuspendLayout();
			this.m_GroupBox2.SuspendLayout();
			this.m_GroupBox3.SuspendLayout();
			this.m_FlowMainPanel.SuspendLayout();
			this.m_AssiciatedGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_GroupBox1
			// 
            this.m_GroupBox1.Controls.Add(this.m_UsedF_Program);
            this.m_GroupBox1.Controls.Add(this.m_Label8);
			this.m_GroupBox1.Controls.Add(this.m_BlockNumberBox);
			this.m_GroupBox1.Controls.Add(this.m_Label12);
			this.m_GroupBox1.Controls.Add(this.m_BlockNameBox);
			this.m_GroupBox1.Controls.Add(this.m_Label10);
			this.m_GroupBox1.Controls.Add(this.m_OriginalBlockName);
			this.m_GroupBox1.Controls.Add(this.m_Label9);
			this.m_GroupBox1.Controls.Add(this.m_VersionIdLabel);
			this.m_GroupBox1.Controls.Add(this.m_NameLabel);
			this.m_GroupBox1.Controls.Add(this.m_Label2);
			this.m_GroupBox1.Controls.Add(this.m_Label1);
			this.m_GroupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_GroupBox1.Location = new System.Drawing.Point(8, 8);
			this.m_GroupBox1.Name = "m_GroupBox1";
			this.m_GroupBox1.Size = new System.Drawing.Size(550, 166);
			this.m_GroupBox1.TabIndex = 0;
			this.m_GroupBox1.TabStop = false;
			this.m_GroupBox1.Text = "Information";
            // 
            // m_UsedF_Program
            // 
            this.m_UsedF_Program.AutoSize = true;
            this.m_UsedF_Program.Location = new System.Drawing.Point(133, 120);
            this.m_UsedF_Program.Name = "m_UsedF_Program";
            this.m_UsedF_Program.Size = new System.Drawing.Size(113, 17);
            this.m_UsedF_Program.TabIndex = 11;
            this.m_UsedF_Program.Text = "Used in F-Program";
            this.m_UsedF_Program.UseVisualStyleBackColor = true;
            // 
            // m_Label8
            // 
            this.m_Label8.AutoSize = true;
            this.m_Label8.Location = new System.Drawing.Point(6, 124);
            this.m_Label8.Name = "m_Label8";
            this.m_Label8.Size = new System.Drawing.Size(94, 13);
            this.m_Label8.TabIndex = 10;
            this.m_Label8.Text = "Used in F-Program";
            // 
            // m_BlockNumberBox
            // 
            this.m_BlockNumberBox.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.m_BlockNumberBox.Location = new System.Drawing.Point(133, 99);
            this.m_BlockNumberBox.MaxLength = 16;
            this.m_BlockNumberBox.Name = "m_BlockNumberBox";
            this.m_BlockNumberBox.Size = new System.Drawing.Size(411, 20);
            this.m_BlockNumberBox.TabIndex = 9;
            this.m_BlockNumberBox.TextChanged += new System.EventHandler(this.BlockProperty_TextChanged);
            // 
            // m_Label12
            // 
            this.m_Label12.AutoSize = true;
            this.m_Label12.Location = new System.Drawing.Point(6, 102);
            this.m_Label12.Name = "m_Label12";
            this.m_Label12.Size = new System.Drawing.Size(68, 13);
            this.m_Label12.TabIndex = 8;
            this.m_Label12.Text = "Renumber to";
            // 
            // m_BlockNameBox
            // 
            this.m_BlockNameBox.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.m_BlockNameBox.Location = new System.Drawing.Point(133, 78);
            this.m_BlockNameBox.MaxLength = 128;
            this.m_BlockNameBox.Name = "m_BlockNameBox";
            this.m_BlockNameBox.Size = new System.Drawing.Size(411, 20);
            this.m_BlockNameBox.TabIndex = 7;
            this.m_BlockNameBox.TextChanged += new System.EventHandler(this.BlockProperty_TextChanged);
            // 
            // m_Label10
            // 
            this.m_Label10.AutoSize = true;
            this.m_Label10.Location = new System.Drawing.Point(6, 81);
            this.m_Label10.Name = "m_Label10";
            this.m_Label10.Size = new System.Drawing.Size(59, 13);
            this.m_Label10.TabIndex = 6;
            this.m_Label10.Text = "Rename to";
            // 
            // m_OriginalBlockName
            // 
            this.m_OriginalBlockName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_OriginalBlockName.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_OriginalBlockName.Location = new System.Drawing.Point(133, 58);
            this.m_OriginalBlockName.Name = "m_OriginalBlockName";
            this.m_OriginalBlockName.Size = new System.Drawing.Size(411, 17);
            this.m_OriginalBlockName.TabIndex = 5;
            this.m_OriginalBlockName.Text = "FBlock []";
            // 
            // m_Label9
            // 
            this.m_Label9.AutoSize = true;
            this.m_Label9.Location = new System.Drawing.Point(6, 60);
            this.m_Label9.Name = "m_Label9";
            this.m_Label9.Size = new System.Drawing.Size(103, 13);
            this.m_Label9.TabIndex = 4;
            this.m_Label9.Text = "Original Block Name";
            // 
            // m_VersionIdLabel
            // 
            this.m_VersionIdLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_VersionIdLabel.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_VersionIdLabel.Location = new System.Drawing.Point(133, 37);
            this.m_VersionIdLabel.Name = "m_VersionIdLabel";
            this.m_VersionIdLabel.Size = new System.Drawing.Size(411, 17);
            this.m_VersionIdLabel.TabIndex = 3;
            this.m_VersionIdLabel.Text = "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_NameLabel.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_NameLabel.Location = new System.Drawing.Point(133, 16);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(411, 17);
            this.m_NameLabel.TabIndex = 2;
            this.m_NameLabel.Text = "FBlock_Name []";
            // 
            // m_Label2
            // 
            this.m_Label2.AutoSize = true;
            this.m_Label2.Location = new System.Drawing.Point(6, 39);
            this.m_Label2.Name = "m_Label2";
            this.m_Label2.Size = new System.Drawing.Size(51, 13);
            this.m_Label2.TabIndex = 1;
            this.m_Label2.Text = "VersionId";
            // 
            // m_Label1
            // 
            this.m_Label1.AutoSize = true;
            this.m_Label1.Location = new System.Drawing.Point(6, 16);
            this.m_Label1.Name = "m_Label1";
            this.m_Label1.Size = new System.Drawing.Size(35, 13);
            this.m_Label1.TabIndex = 0;
            this.m_Label1.Text = "Name";
            // 
            // m_GroupBox2
            // 
            this.m_GroupBox2.Controls.Add(this.m_DeleteButton);
			this.m_GroupBox2.Controls.Add(this.m_Button3);
			this.m_GroupBox2.Controls.Add(this.m_Button2);
			this.m_GroupBox2.Controls.Add(this.m_SaveButton);
			this.m_GroupBox2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_GroupBox2.Location = new System.Drawing.Point(8, 393);
			this.m_GroupBox2.Name = "m_GroupBox2";
			this.m_GroupBox2.Size = new System.Drawing.Size(550, 53);
			this.m_GroupBox2.TabIndex = 1;
			this.m_GroupBox2.TabStop = false;
			// 
			// m_Button3
			// 
			this.m_Button3.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.m_Button3.Location = new System.Drawing.Point(307, 19);
			this.m_Button3.Name = "m_Button3";
			this.m_Button3.Size = new System.Drawing.Size(75, 23);
			this.m_Button3.TabIndex = 2;
			this.m_Button3.Text = "&Abort";
			this.m_Button3.UseVisualStyleBackColor = true;
			// 
			// m_Button2
			// 
			this.m_Button2.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			this.m_Button2.Location = new System.Drawing.Point(388, 19);
			this.m_Button2.Name = "m_Button2";
			this.m_Button2.Size = new System.Drawing.Size(75, 23);
			this.m_Button2.TabIndex = 1;
			this.m_Button2.Text = "S&kip";
			this.m_Button2.UseVisualStyleBackColor = true;
			// 
			// m_SaveButton
			// 
			this.m_SaveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_SaveButton.Location = new System.Drawing.Point(469, 19);
			this.m_SaveButton.Name = "m_SaveButton";
			this.m_SaveButton.Size = new System.Drawing.Size(75, 23);
			this.m_SaveButton.TabIndex = 0;
			this.m_SaveButton.Text = "&Save";
			this.m_SaveButton.UseVisualStyleBackColor = true;
			// 
			// m_GroupBox3
			// 
			this.m_GroupBox3.Controls.Add(this.m_Label7);
			this.m_GroupBox3.Controls.Add(this.m_Label6);
			this.m_GroupBox3.Controls.Add(this.m_Label5);
			this.m_GroupBox3.Controls.Add(this.m_Label4);
			this.m_GroupBox3.Controls.Add(this.m_Label3);
			this.m_GroupBox3.Controls.Add(this.m_VersionBox);
			this.m_GroupBox3.Controls.Add(this.m_GroupBox);
			this.m_GroupBox3.Controls.Add(this.m_OriginBox);
			this.m_GroupBox3.Controls.Add(this.m_RoleBox);
			this.m_GroupBox3.Controls.Add(this.m_NameBox);
			this.m_GroupBox3.Location = new System.Drawing.Point(0, 0);
			this.m_GroupBox3.Margin = new System.Windows.Forms.Padding(0);
			this.m_GroupBox3.Name = "m_GroupBox3";
			this.m_GroupBox3.Padding = new System.Windows.Forms.Padding(0);
			this.m_GroupBox3.Size = new System.Drawing.Size(550, 154);
			this.m_GroupBox3.TabIndex = 2;
			this.m_GroupBox3.TabStop = false;
			this.m_GroupBox3.Text = "Identity";
			// 
			// m_Label7
			// 
			this.m_Label7.AutoSize = true;
			this.m_Label7.Location = new System.Drawing.Point(3, 127);
			this.m_Label7.Name = "m_Label7";
			this.m_Label7.Size = new System.Drawing.Size(42, 13);
			this.m_Label7.TabIndex = 9;
			this.m_Label7.Text = "Version";
			// 
			// m_Label6
			// 
			this.m_Label6.AutoSize = true;
			this.m_Label6.Location = new System.Drawing.Point(3, 100);
			this.m_Label6.Name = "m_Label6";
			this.m_Label6.Size = new System.Drawing.Size(36, 13);
			this.m_Label6.TabIndex = 8;
			this.m_Label6.Text = "Group";
			// 
			// m_Label5
			// 
			this.m_Label5.AutoSize = true;
			this.m_Label5.Location = new System.Drawing.Point(3, 73);
			this.m_Label5.Name = "m_Label5";
			this.m_Label5.Size = new System.Drawing.Size(34, 13);
			this.m_Label5.TabIndex = 7;
			this.m_Label5.Text = "Origin";
			// 
			// m_Label4
			// 
			this.m_Label4.AutoSize = true;
			this.m_Label4.Location = new System.Drawing.Point(3, 46);
			this.m_Label4.Name = "m_Label4";
			this.m_Label4.Size = new System.Drawing.Size(29, 13);
			this.m_Label4.TabIndex = 6;
			this.m_Label4.Text = "Role";
			// 
			// m_Label3
			// 
			this.m_Label3.AutoSize = true;
			this.m_Label3.Location = new System.Drawing.Point(3, 19);
			this.m_Label3.Name = "m_Label3";
			this.m_Label3.Size = new System.Drawing.Size(35, 13);
			this.m_Label3.TabIndex = 5;
			this.m_Label3.Text = "Name";
			// 
			// m_VersionBox
			// 
			this.m_VersionBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_VersionBox.FormattingEnabled = true;
			this.m_VersionBox.Items.AddRange(new object[] {
            "1"});
			this.m_VersionBox.Location = new System.Drawing.Point(133, 127);
			this.m_VersionBox.Name = "m_VersionBox";
			this.m_VersionBox.Size = new System.Drawing.Size(411, 22);
			this.m_VersionBox.TabIndex = 4;
			// 
			// m_GroupBox
			// 
			this.m_GroupBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_GroupBox.FormattingEnabled = true;
			this.m_GroupBox.Location = new System.Drawing.Point(133, 100);
			this.m_GroupBox.Name = "m_GroupBox";
			this.m_GroupBox.Size = new System.Drawing.Size(411, 22);
			this.m_GroupBox.TabIndex = 3;
			// 
			// m_OriginBox
			// 
			this.m_OriginBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_OriginBox.FormattingEnabled = true;
			this.m_OriginBox.Location = new System.Drawing.Point(133, 73);
			this.m_OriginBox.Name = "m_OriginBox";
			this.m_OriginBox.Size = new System.Drawing.Size(411, 22);
			this.m_OriginBox.TabIndex = 2;
			// 
			// m_RoleBox
			// 
			this.m_RoleBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_RoleBox.FormattingEnabled = true;
			this.m_RoleBox.Location = new System.Drawing.Point(133, 46);
			this.m_RoleBox.Name = "m_RoleBox";
			this.m_RoleBox.Size = new System.Drawing.Size(411, 22);
			this.m_RoleBox.TabIndex = 1;
			// 
			// m_NameBox
			// 
			this.m_NameBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_NameBox.FormattingEnabled = true;
			this.m_NameBox.Location = new System.Drawing.Point(133, 19);
			this.m_NameBox.Name = "m_NameBox";
			this.m_NameBox.Size = new System.Drawing.Size(411, 22);
			this.m_NameBox.TabIndex = 0;
			this.m_NameBox.SelectedIndexChanged += new System.EventHandler(this.NameBoxSelectedIndexChanged);
			this.m_NameBox.TextUpdate += new System.EventHandler(this.NameBoxTextUpdate);
			// 
			// m_FlowMainPanel
			// 
			this.m_FlowMainPanel.Controls.Add(this.m_GroupBox3);
			this.m_FlowMainPanel.Controls.Add(this.m_AssiciatedGroup);
			this.m_FlowMainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_FlowMainPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.m_FlowMainPanel.Location = new System.Drawing.Point(8, 174);
			this.m_FlowMainPanel.Name = "m_FlowMainPanel";
			this.m_FlowMainPanel.Size = new System.Drawing.Size(550, 219);
			this.m_FlowMainPanel.TabIndex = 0;
			this.m_FlowMainPanel.WrapContents = false;
			// 
			// m_AssiciatedGroup
			// 
			this.m_AssiciatedGroup.Controls.Add(this.m_AssociatedOriginalBlockName);
			this.m_AssiciatedGroup.Controls.Add(this.m_Label11);
			this.m_AssiciatedGroup.Controls.Add(this.m_AssociatedBlockName);
			this.m_AssiciatedGroup.Controls.Add(this.m_Label13);
			this.m_AssiciatedGroup.Location = new System.Drawing.Point(3, 157);
			this.m_AssiciatedGroup.Name = "m_AssiciatedGroup";
			this.m_AssiciatedGroup.Size = new System.Drawing.Size(547, 59);
			this.m_AssiciatedGroup.TabIndex = 3;
			this.m_AssiciatedGroup.TabStop = false;
			this.m_AssiciatedGroup.Text = "Related Block";
			// 
			// m_AssociatedOriginalBlockName
			// 
			this.m_AssociatedOriginalBlockName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_AssociatedOriginalBlockName.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_AssociatedOriginalBlockName.Location = new System.Drawing.Point(131, 37);
			this.m_AssociatedOriginalBlockName.Name = "m_AssociatedOriginalBlockName";
			this.m_AssociatedOriginalBlockName.Size = new System.Drawing.Size(411, 17);
			this.m_AssociatedOriginalBlockName.TabIndex = 9;
			this.m_AssociatedOriginalBlockName.Text = "FBlock []";
			// 
			// m_Label11
			// 
			this.m_Label11.AutoSize = true;
			this.m_Label11.Location = new System.Drawing.Point(4, 39);
			this.m_Label11.Name = "m_Label11";
			this.m_Label11.Size = new System.Drawing.Size(103, 13);
			this.m_Label11.TabIndex = 8;
			this.m_Label11.Text = "Original Block Name";
			// 
			// m_AssociatedBlockName
			// 
			this.m_AssociatedBlockName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_AssociatedBlockName.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_AssociatedBlockName.Location = new System.Drawing.Point(131, 14);
			this.m_AssociatedBlockName.Name = "m_AssociatedBlockName";
			this.m_AssociatedBlockName.Size = new System.Drawing.Size(411, 17);
			this.m_AssociatedBlockName.TabIndex = 7;
			this.m_AssociatedBlockName.Text = "FBlock []";
			// 
			// m_Label13
			// 
			this.m_Label13.AutoSize = true;
			this.m_Label13.Location = new System.Drawing.Point(4, 14);
			this.m_Label13.Name = "m_Label13";
			this.m_Label13.Size = new System.Drawing.Size(35, 13);
			this.m_Label13.TabIndex = 6;
			this.m_Label13.Text = "Name";
			// 
			// m_DeleteButton
			// 
            this.m_DeleteButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.m_DeleteButton.Location = new System.Drawing.Point(6, 16);
			this.m_DeleteButton.Name = "m_DeleteButton";
			this.m_DeleteButton.Size = new System.Drawing.Size(61, 28);
			this.m_DeleteButton.TabIndex = 3;
			this.m_DeleteButton.Text = "&Delete";
			this.m_DeleteButton.UseVisualStyleBackColor = true;
			this.m_DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// BlockPropertiesChooser
			// 
			DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6F, 13F));
			DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
			this.ClientSize = new System.Drawing.Size(566, 454);
			this.Controls.Add(this.m_FlowMainPanel);
			this.Controls.Add(this.m_GroupBox2);
			this.Controls.Add(this.m_GroupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BlockPropertiesChooser";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Text = "Block Properties";
			this.m_GroupBox1.ResumeLayout(false);
			this.m_GroupBox1.PerformLayout();
			this.m_GroupBox2.ResumeLayout(false);
			this.m_GroupBox3.ResumeLayout(false);
			this.m_GroupBox3.PerformLayout();
			this.m_FlowMainPanel.ResumeLayout(false);
			this.m_AssiciatedGroup.ResumeLayout(false);
			this.m_AssiciatedGroup.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
