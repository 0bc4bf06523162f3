/*
 * Builds and drives a picker for creating an organization block. It reads an embedded XML
 * catalogue of folders and objects into a tree, and keeps an entry only if no OB with its number
 * exists yet and the number lies within the controller's allowed OB ranges. Picking a tree node
 * fills the number box, proposes a block name on the parent control and chooses a help link.
 * Typing a number validates it and selects the matching node, with errors raised through the
 * AddError/RemoveError events. The parent calls Initialize first, then CanCreate and
 * FillNewBlockCommand to build the creation command, and SaveSettings to remember the chosen
 * programming language.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Enums.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using TreeNode = Siemens.Automation.UI.Controls.TreeNode;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Several members cast the IParentControl to NewBlockControl, so the host passed to the
    /// constructor has to be that concrete type.
    /// </summary>
    internal class TypeDetailsOB : UserControl, ITypeDetailsControl
    {
        /// <summary>
        /// Localizes the labels, subscribes to the parent's language change, and copies the tree's
        /// default folder font and colors into the two node styles used when FillOBTree and
        /// ReadTypesFromXml create nodes.
        /// </summary>
        public TypeDetailsOB(IParentControl parentControl)
        {
            InitializeComponent();
            UIHelper.ApplyFix(Controls);

            // localization of label controls
            labelDescription.MultiLanguageText = new MultiLanguageString("labelDescription.Text", GetType());
            labelLanguage.MultiLanguageText = new MultiLanguageString("labelLanguage.Text", GetType());
            labelOBNumber.MultiLanguageText = new MultiLanguageString("labelOBNumber.Text", GetType());
            moreLinkLabel.MultiLanguageText = new MultiLanguageString("moreLinkLabel.Text", GetType());
            richTextBoxContent.MultiLanguageText = new MultiLanguageString("richTextBoxContent.Text", GetType());

            // Unsubscribed again both in ITypeDetailsControl.Closed and in Dispose; removing a
            // handler that is no longer attached has no effect in C#.
            parentControl.LanguageChanged += ParentControl_LanguageChanged;

            m_ParentControl = parentControl;

            // initialize folder style
            m_FolderStyle.FontColor = treeViewOB.FolderDefaultStyle.FontColor;
            m_FolderStyle.Font = treeViewOB.FolderDefaultStyle.Font;
            m_FolderStyle.BackColor = treeViewOB.FolderDefaultStyle.BackColor;
            // Index 1 is the folder image, which Initialize adds to imageList1 second; swapping
            // the order of the Images.Add calls there would swap the icons.
            m_FolderStyle.DisabledFolderClosedIconIndex = 1;
            m_FolderStyle.DisabledFolderOpenedIconIndex = 1;
            m_FolderStyle.FolderClosedIconIndex = 1;
            m_FolderStyle.FolderOpenedIconIndex = 1;

            // initialize block style
            m_BlockStyle.FontColor = treeViewOB.FolderDefaultStyle.FontColor;
            m_BlockStyle.Font = treeViewOB.FolderDefaultStyle.Font;
            m_BlockStyle.BackColor = treeViewOB.FolderDefaultStyle.BackColor;
            // Index 0 is the OB icon, which Initialize adds first.
            m_BlockStyle.DisabledObjectIconIndex = 0;
            m_BlockStyle.ObjectIconIndex = 0;

            // Default help topic, also used as the fallback when a selected number matches none of
            // the ranges in treeViewOB_SelectionChanged.
            moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCBasics/14";
            // Registered for tips here and unregistered in Dispose before the link label is
            // disposed.
            m_TipInfoProvider.Register(moreLinkLabel);
        }

        /// <summary>
        /// Reacts only when an object (leaf) node is selected; folder nodes leave the number box,
        /// name and link unchanged. The node's Tag is the OBType that ReadTypesFromXml attached.
        /// </summary>
        private void treeViewOB_SelectionChanged(object sender, EventArgs e)
        {
            if (treeViewOB.SelectedNode != null && treeViewOB.SelectedNode.Type == TreeViewNodeType.Object)
            {
                OBType block = treeViewOB.SelectedNode.Tag as OBType;

                // Assigning a different text raises textBoxOBNumber_TextChanged, which validates
                // the number again against the tree.
                textBoxOBNumber.Text = block.Number.ToString();
                // Resets the error color that IsTextBoxOBNumberValid may have left on the box.
                textBoxOBNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;

                // propose block name only if user didn't change it manually before
                if (((NewBlockControl)m_ParentControl).WantedBlockName == m_LastProposedName)
                {
                    ((NewBlockControl)m_ParentControl).WantedBlockName = block.Name;
                    // Stores what was proposed. The comparison above treats a wanted name still
                    // equal to the last proposal as untouched by the user, so the next selection
                    // may replace it, while a name the user typed differs and is kept.
                    m_LastProposedName = ((NewBlockControl)m_ParentControl).WantedBlockName;
                }

                // show more link
                if (InRange(block.Number, 1, 1))
                {
                    // Picks the help topic by block number; single numbers are written as
                    // InRange(n, n, n). None of the ranges overlap, so the order of the tests does
                    // not change the result. Example: 35 fails the tests for 1, 10–17 and 20–23
                    // and matches 30–38; 50 matches nothing and gets the default topic.
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/25";
                }
                else if (InRange(block.Number, 10, 17))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140008";
                }
                else if (InRange(block.Number, 20, 23))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140009";
                }
                else if (InRange(block.Number, 30, 38))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140010";
                }
                else if (InRange(block.Number, 40, 47))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140011";
                }
                else if (InRange(block.Number, 90, 90))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140021";
                }
                else if (InRange(block.Number, 100, 102))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140070";
                }
                else if (InRange(block.Number, 55, 55))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/14100";
                }
                else if (InRange(block.Number, 56, 56))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/14101";
                }
                else if (InRange(block.Number, 57, 57))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/14102";
                }
                else if (InRange(block.Number, 60, 60))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140012";
                }
                else if (InRange(block.Number, 61, 64))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/14103";
                }
                else if (InRange(block.Number, 80, 80))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140013";
                }
                else if (InRange(block.Number, 81, 81))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140014";
                }
                else if (InRange(block.Number, 82, 82))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140015";
                }
                else if (InRange(block.Number, 83, 83))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140016";
                }
                else if (InRange(block.Number, 84, 84))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140017";
                }
                else if (InRange(block.Number, 85, 85))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140018";
                }
                else if (InRange(block.Number, 86, 86))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140019";
                }
                else if (InRange(block.Number, 87, 87))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140020";
                }
                else if (InRange(block.Number, 88, 88))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/14104";
                }
                else if (InRange(block.Number, 121, 121))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140023";
                }
                else if (InRange(block.Number, 122, 122))
                {
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgOB34/140024";
                }
                else
                {
                    // Same topic the constructor sets as the default.
                    moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCBasics/14";
                }
            }
        }

        /// <summary>
        /// Only a left double-click counts. It commits the creation only when the clicked node is
        /// the one already selected and is an object, so double-clicking empty space, a folder or
        /// another row does nothing.
        /// </summary>
        private void treeViewOB_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            TreeNode curNode = treeViewOB.GetNodeAt(e.Location);

            if (treeViewOB.SelectedNode != null               &&
                treeViewOB.SelectedNode == curNode             &&
                treeViewOB.SelectedNode.Type == TreeViewNodeType.Object)
            {
                m_ParentControl.CommitCreation();
            }
        }

        /// <summary>
        /// Clears the box's previous error on every edit, then validates again. When the new text
        /// is invalid, the rollout tip is shown again so the freshly added error is visible.
        /// </summary>
        private void textBoxOBNumber_TextChanged(object sender, EventArgs e)
        {
            if (m_RemoveErrorHandler != null)
            {
                // The flag reporting whether the error state changed is not needed here.
                m_RemoveErrorHandler(textBoxOBNumber, out _);
            }

            if (!IsTextBoxOBNumberValid())
            {
                m_ParentControl.ShowRolloutTip(textBoxOBNumber, null);
            }
        }

        /// <summary>
        /// Does nothing while the parent is aborting, or before both error events have subscribers.
        /// Setting e.Cancel keeps focus in the box, and that happens only when the number is
        /// invalid and removing the old error reported no change of error state.
        /// </summary>
        private void textBoxOBNumber_Validating(object sender, CancelEventArgs e)
        {
            if (m_ParentControl.IsAborting || m_AddErrorHandler == null || m_RemoveErrorHandler == null)
            {
                return;
            }

            m_RemoveErrorHandler(textBoxOBNumber, out bool errorStateChanged);

            e.Cancel = !IsTextBoxOBNumberValid() && !errorStateChanged;
        }

        /// <summary>
        /// Runs three checks in order, and the first failure wins: text that is not an integer, a
        /// number already taken by an existing OB, and a number with no node in the tree. Each
        /// failure raises AddError with its own id and paints the text in the theme's error color.
        /// As a side effect, success selects the matching tree node.
        /// </summary>
        private bool IsTextBoxOBNumberValid()
        {
            // Empty text, and digits too large for an int such as 99999999999, fail TryParse and
            // take this branch.
            if (!int.TryParse(textBoxOBNumber.Text, out int number))
            {
                bool first = true;

                // Joins the controller's allowed ranges for the error message. Example: ranges
                // (1,1) and (10,17) give "1; 10-17", because a single-value range is written
                // without a dash.
                string validNumbers = "";

                foreach (MDDMinMax range in PLC.MDD.EditAttributes.OBRangeList)
                {
                    if (first)
                    {
                        first = false;

                        if (range.MinValue == range.MaxValue)
                        {
                            validNumbers = range.MinValue.ToString();
                        }
                        else
                        {
                            validNumbers = range.MinValue + "-" + range.MaxValue;
                        }
                    }
                    else
                    {
                        if (range.MinValue == range.MaxValue)
                        {
                            validNumbers = validNumbers + "; " + range.MinValue;
                        }
                        else
                        {
                            validNumbers = validNumbers + "; " + range.MinValue + "-" + range.MaxValue;
                        }
                    }
                }

                ErrorEventArgs e = new ErrorEventArgs();
                e.ErrorId = "BL_INVALID_RANGES";
                e.Parameters = new object[] { validNumbers };

                m_AddErrorHandler(textBoxOBNumber, e);

                textBoxOBNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;

                return false;
            }

            // m_ExistingOB holds catalogue numbers whose name was free but whose OB number is
            // already used. Typing such a number therefore reports "already exists" instead of an
            // invalid number.
            if (m_ExistingOB.Contains(number))
            {
                ErrorEventArgs e = new ErrorEventArgs();
                e.ErrorId = "BL_OBJECT_ALREADY_EXIST";

                m_AddErrorHandler(textBoxOBNumber, e);

                textBoxOBNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;

                return false;
            }

            // Both tests and selects. A hit moves the tree selection, which runs
            // treeViewOB_SelectionChanged and updates the proposed name and the help link.
            if (!SelectNumberInTree(number))
            {
                ErrorEventArgs e = new ErrorEventArgs();
                e.ErrorId = "BL_INVALID_OB_BLOCK_NUMBER";
                e.Parameters = new object[] { textBoxOBNumber.Text };

                m_AddErrorHandler(textBoxOBNumber, e);

                textBoxOBNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;

                return false;
            }

            textBoxOBNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;

            return true;
        }

        /// <summary>
        /// Remembers the text as it was on entry so that Escape in tb_KeyDown can restore it,
        /// clears the error color and shows the tip for the box.
        /// </summary>
        private void tb_Enter(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                m_CurrentContent = textBox.Text;
                textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
                m_ParentControl.ShowRolloutTip(textBox, null);
            }
        }

        /// <summary>
        /// Dropping the remembered text means Escape restores nothing until the box is entered
        /// again.
        /// </summary>
        private void tb_Leave(object sender, EventArgs e)
        {
            m_CurrentContent = null;
            m_ParentControl.HideRolloutTip();
        }

        /// <summary>
        /// Escape puts back the text from the moment of entry and places the caret at its end. The
        /// restore raises TextChanged, so the old value is validated again.
        /// </summary>
        private void tb_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                if (e.KeyCode == Keys.Escape && m_CurrentContent != null)
                {
                    textBox.Text = m_CurrentContent;
                    textBox.SelectionStart = textBox.Text.Length;
                }
            }
        }

        #region ITypeDetailsControl implementation

        /// <summary>
        /// The parent calls this once before the control is used. It fills the image list in the
        /// order the styles expect, lists the OB languages of the controller, restores the last
        /// used language, builds the tree, and disables every input when the tree ends up empty.
        /// </summary>
        void ITypeDetailsControl.Initialize()
        {
            // initialize image list used for tree view
            ResourceManager resources = new ResourceManager(CodeBlockData.FullName, typeof(CodeBlockData).Assembly);
            using (Icon imageOB = (Icon)resources.GetObject("$this.OB.Icon"))
            {
                imageList1.Images.Add(imageOB);
            }

            resources = BlockLogicResource.ResourceManager;
            using (Icon imageSystemFolderProgramBlocks = (Icon)resources.GetObject("IconSystemFolderProgramBlocks"))
            {
                imageList1.Images.Add(imageSystemFolderProgramBlocks);
            }

            // When there is no controller target the language combo box stays empty, so EnableOK
            // reports false.
            ICoreObject plcCO = PLC.ControllerTarget;

            // fill programming language combo box
            if (plcCO != null)
            {
                object[] o = IProgrammingLanguages.GetProgrammingLanguagesByGroup(plcCO, 
                                                                                  BlockClass.OB, 
                                                                                  m_StandardGroupName, 
                                                                                  true);
                comboBoxLanguage.Items.AddRange(o);
            }

            ProgrammingLanguage programmingLanguage = ProgrammingLanguage.Undefined;

            // select last used programming language which is used in the selected PLC
            try
            {
                // Same key that SaveSettings writes; the stored int is cast back to the
                // ProgrammingLanguage enum. If the service throws SettingsServiceException, the
                // language falls back to Undefined.
                int lastProgrammingLanguage = ISettingsService.GetValue<int>(
                    "BlockLogic/Language/Welrator-PlcLanguages-LastOBLanguage");

                programmingLanguage = (ProgrammingLanguage)lastProgrammingLanguage;

            }
            catch (SettingsServiceException)
            {
                programmingLanguage = ProgrammingLanguage.Undefined;
            }
            finally
            {
                // set default (standard) programming language if there isn't language yet
                // to store it in the settings
                if (programmingLanguage != ProgrammingLanguage.Undefined)
                {
                    // This runs in finally, so the combo box selection and the tree are set up
                    // whether or not reading the setting succeeded. The stored language is mapped
                    // to its display string for this controller. If that string is not in the
                    // list, the check below finds no selection and takes the first item.
                    comboBoxLanguage.SelectedItem = IProgrammingLanguages.GetProgrammingLanguageString(
                        plcCO, programmingLanguage, m_StandardGroupName);

                    // if selected language is not supported, select first item of combobox
                    if (comboBoxLanguage.SelectedItem == null && comboBoxLanguage.Items.Count > 0)
                    {
                        comboBoxLanguage.SelectedIndex = 0;
                    }
                }
                else
                {
                    if (comboBoxLanguage.Items.Count > 0)
                    {
                        comboBoxLanguage.SelectedIndex = 0;
                    }
                }

                // initialize tree view
                FillOBTree();

                // An empty tree means no catalogue entry passed the filters in ReadTypesFromXml.
                // The number box, combo box and tree are then disabled, and EnableOK reports
                // false.
                if (treeViewOB.Nodes.Count == 0)
                {
                    textBoxOBNumber.Enabled = false;
                    comboBoxLanguage.Enabled = false;
                    treeViewOB.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Called by the parent when the dialog closes.
        /// </summary>
        void ITypeDetailsControl.Closed()
        {
            m_ParentControl.LanguageChanged -= ParentControl_LanguageChanged;
        }

        /// <summary>
        /// True only while an object node is selected; FillNewBlockCommand relies on this because
        /// it casts the node's Tag without checks.
        /// </summary>
        bool ITypeDetailsControl.CanCreate()
        {
            if (treeViewOB.SelectedNode == null || treeViewOB.SelectedNode.Type != TreeViewNodeType.Object)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts the selected display string back to the enum and stores it as an int under the
        /// key Initialize reads, together with the group name. Nothing is stored when no language
        /// is selected.
        /// </summary>
        void ITypeDetailsControl.SaveSettings()
        {
            if (comboBoxLanguage.SelectedItem == null)
            {
                return;
            }

            MultiLanguageString name = (MultiLanguageString)comboBoxLanguage.SelectedItem;

            ProgrammingLanguage programmingLanguage = IProgrammingLanguages.GetProgrammingLanguage(
                PLC.ControllerTarget, name, m_StandardGroupName);

            int lastLanguage = (int)programmingLanguage;

            // store selected programming language
            ISettingsService.SetValue("BlockLogic/Language/Welrator-PlcLanguages-LastOBLanguage", lastLanguage);
            ISettingsService.SetValue("BlockLogic/Language/Welrator-PlcLanguages-LastOBGroup", m_StandardGroupName);
        }

        /// <summary>
        /// Requires CanCreate to have returned true. LibraryOB is the core object of the matching
        /// library entry, or null when ReadTypesFromXml found none. AutoNumber is false, so the
        /// command uses exactly the number of the selected node. Always returns true.
        /// </summary>
        bool ITypeDetailsControl.FillNewBlockCommand(ICommand cmdNewBlock)
        {
            OBType block = (OBType)treeViewOB.SelectedNode.Tag;

            cmdNewBlock.Arguments.Add("LibraryOB", ((IBusinessLogicObject)block.IECPLObject)?.CoreObject);
            cmdNewBlock.Arguments.Add("Type", BlockClass.OB);
            cmdNewBlock.Arguments.Add("Number", block.Number);
            cmdNewBlock.Arguments.Add("AutoNumber", false);
            cmdNewBlock.Arguments.Add("Language",
                IProgrammingLanguages.GetProgrammingLanguage(PLC.ControllerTarget,
                (MultiLanguageString)comboBoxLanguage.SelectedItem, m_StandardGroupName));

            return true;
        }

        /// <summary>
        /// Passes true to the parent's RestoreHeaderAttributes.
        /// </summary>
        void ITypeDetailsControl.UpdateHeaderAttributes()
        {
            m_ParentControl.RestoreHeaderAttributes(true);
        }

        /// <summary>
        /// Needs at least one root folder left after empty folders were pruned, and at least one
        /// language.
        /// </summary>
        bool ITypeDetailsControl.EnableOK
        {
            get
            {
                return treeViewOB.Nodes.Count > 0 && comboBoxLanguage.Items.Count > 0;
            }
        }

        /// <summary>
        /// Subscribers are kept in the private event m_AddErrorHandler, which
        /// IsTextBoxOBNumberValid invokes directly.
        /// </summary>
        event AddErrorHandler ITypeDetailsControl.AddError
        {
            add
            {
                m_AddErrorHandler += value;
            }

            remove
            {
                if (m_AddErrorHandler != null)
                {
                    m_AddErrorHandler -= value;
                }
            }
        }

        /// <summary>
        /// Subscribers are kept in the private event m_RemoveErrorHandler, which the TextChanged
        /// and Validating handlers invoke.
        /// </summary>
        event RemoveErrorHanlder ITypeDetailsControl.RemoveError
        {
            add
            {
                m_RemoveErrorHandler += value;
            }

            remove
            {
                if (m_RemoveErrorHandler != null)
                {
                    m_RemoveErrorHandler -= value;
                }
            }
        }

        #endregion ITypeDetailsControl implementation

        /// <summary>
        /// Depth-first search over the root nodes and their subtrees. It selects the first object
        /// node carrying the number and returns whether one was found. FillOBTree adds only folders
        /// as roots, so the object test at this level matches only if that changes.
        /// </summary>
        private bool SelectNumberInTree(int number)
        {
            bool found = false;

            foreach (TreeNode folder in treeViewOB.Nodes)
            {
                // ignore folders
                if (folder.Type == TreeViewNodeType.Object && ((OBType)folder.Tag).Number == number)
                {
                    treeViewOB.SelectedNode = folder;
                    return true;
                }

                // The assignment inside the condition stores the recursive result, and the loop
                // stops at the first hit. If no folder contains the number, found keeps the last
                // false result.
                if (found = this.SelectNumberInSubTree(folder, number))
                {
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Same search one level down; recursion depth follows the folder nesting of the XML
        /// catalogue.
        /// </summary>
        private bool SelectNumberInSubTree(TreeNode parent, int number)
        {
            bool found = false;

            foreach (TreeNode node in parent.Nodes)
            {
                // ignore folders
                if (node.Type == TreeViewNodeType.Object && ((OBType)node.Tag).Number == number)
                {
                    treeViewOB.SelectedNode = node;
                    return true;
                }

                if (found = this.SelectNumberInSubTree(node, number))
                {
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Reads the embedded catalogue. Each Folder directly under the root becomes a root node,
        /// ReadTypesFromXml consumes that folder's content up to its end tag, and folders left
        /// without children are removed again.
        /// </summary>
        private void FillOBTree()
        {
            IMDDServiceEdit mddServiceEdit = PLC.MDD.EditAttributes;

            string xmlLocation = "Siemens.Welrator.PlcLanguages.BlockLogic._Resource.OB_Types.xml";
            // The resource name has to match the embedded file's manifest name, which is the
            // default namespace plus the folder path.
            Stream xmlStream = typeof(TypeDetailsOB).Assembly.GetManifestResourceStream(xmlLocation);

            XmlReaderSettings xmlReaderSettings = SecureXmlReaderSettings.CreateXmlReaderSettings();

            xmlReaderSettings.IgnoreComments   = true;
            xmlReaderSettings.IgnoreWhitespace = true;

            XmlReader xmlReader = XmlReader.Create(xmlStream, xmlReaderSettings);
            // Positions the reader on the root element; the Read calls below then walk its
            // children.
            xmlReader.MoveToContent();

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OrganizationBlocks")
                {
                    // do not read any values, just step into this node
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Folder")
                {
                    MultiLanguageString textMLS = new MultiLanguageString(xmlReader["name"]);
                    TreeNode folderNode = new TreeNode(textMLS, m_FolderStyle, TreeViewNodeType.Folder);

                    treeViewOB.Nodes.Add(folderNode);

                    // Returns after the folder's end tag, so this loop continues with the next
                    // sibling.
                    ReadTypesFromXml(folderNode, xmlReader, mddServiceEdit);

                    // if folder is empty remove it from tree view
                    if (folderNode.Nodes.Count == 0)
                    {
                        treeViewOB.Nodes.Remove(folderNode);
                    }
                }
            }

            xmlStream.Close();
        }

        /// <summary>
        /// Reads one folder's children, recursing into nested folders. For each Object it takes the
        /// name and number attributes, looks the number up in the PLC library and prefers the
        /// library's name over the XML name. It then adds a node only if no OB with that number
        /// exists and the number is within the allowed ranges.
        /// </summary>
        private void ReadTypesFromXml(TreeNode folderNode, XmlReader xmlReader, IMDDServiceEdit mddServiceEdit)
        {
            IBlockLookup iBlockLookup = PLC.Lookup;
            VelvoTroLibTargetAccess velvoTroLibraryTargetAccess = PLC.PlcLibrary;

            while (xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (xmlReader.Name == "Folder")
                        {
                            MultiLanguageString textMLS = new MultiLanguageString(xmlReader["name"]);
                            TreeNode subFolderNode = new TreeNode(textMLS, m_FolderStyle, TreeViewNodeType.Folder);

                            folderNode.Nodes.Add(subFolderNode);

                            ReadTypesFromXml(subFolderNode, xmlReader, mddServiceEdit);

                            // if folder is empty remove it from tree view
                            if (subFolderNode.Nodes.Count == 0)
                            {
                                folderNode.Nodes.Remove(subFolderNode);
                            }
                        }
                        else if (xmlReader.Name == "Object")
                        {
                            String name = xmlReader["name"];
                            // A missing number attribute converts to 0.
                            int number = Convert.ToInt32(xmlReader["number"]);

                            LookupOrganizationBlock oBlockLookup =
                                new LookupOrganizationBlock(number);

                            // When the library has no entry, the null-conditional leaves
                            // iiecplObject null and the name falls back to the XML name.
                            IIECPLObject iiecplObject = velvoTroLibraryTargetAccess.LookupInLibrary(
                                oBlockLookup, null)?.ConcretePart;

                            String name2 = iiecplObject?.Name ?? name;

                            OBType block = new OBType(name2, number, iiecplObject);

                            // check if block type does not already exist in program unit
                            var foundBlock = iBlockLookup.FindBlockByName(
                                m_ParentControl.ContainingUnit, block.Name, BlockClass.Undefined);

                            // Null means no block of any class in the containing unit already uses
                            // this name.
                            if (foundBlock == null)
                            {
                                MultiLanguageString textMLS;

                                // No OB exists yet at this number.
                                if (iBlockLookup.FindBlocksByAddress(BlockClass.OB, number).Count == 0)
                                {
                                    // Example: name "MyBlock" and number 35 give the label
                                    // "MyBlock [OB 35]".
                                    string text = block.Name + " [OB " + number.ToString() + "]";

                                    textMLS = new MultiLanguageString(text);
                                    TreeNode blockNode = new TreeNode(textMLS, m_BlockStyle, TreeViewNodeType.Object);

                                    blockNode.Tag = block;

                                    // ignore organization blocks which do not fit to currently selected online target
                                    if (number <= 65535 && MDDMinMax.IsNumberInsideRange(
                                        number, mddServiceEdit.OBRangeList))
                                    {
                                        // Added only for numbers up to 65535 that lie inside one
                                        // of the controller's OB ranges. Other entries are dropped
                                        // without being recorded in m_ExistingOB, so typing their
                                        // number reports an invalid number.
                                        folderNode.Nodes.Add(blockNode);

                                        // The first object added becomes the selection; later
                                        // objects do not replace it, because by then an object
                                        // node is already selected.
                                        if (treeViewOB.SelectedNode == null ||
                                           (treeViewOB.SelectedNode.Type != TreeViewNodeType.Object))
                                        {
                                            treeViewOB.SelectedNode = blockNode;
                                        }
                                    }
                                }
                                else
                                {
                                    // The number is already taken, so it is recorded here and
                                    // validation can report "already exists".
                                    m_ExistingOB.Add(block.Number);
                                }
                            }
                            else
                            {
                                // The name is taken, but the entry is still offered when its
                                // number is free and within range. Otherwise it is dropped without
                                // being recorded in m_ExistingOB.
                                if (iBlockLookup.FindBlocksByAddress(BlockClass.OB, number).Count == 0 &&
                                    number <= 65535 && MDDMinMax.IsNumberInsideRange(
                                        number, mddServiceEdit.OBRangeList))
                                {
                                    // GetUniqueName derives a free name in the containing unit.
                                    // Writing it back into the OBType makes the label, the
                                    // proposed name and the created block use it.
                                    string newName = PLC.Factory.GetUniqueName(block.Name, BlockClass.Undefined, m_ParentControl.ContainingUnit);
                                    block.Name = newName;

                                    string name3 = newName + " [OB " + number.ToString() + "]";

                                    MultiLanguageString textMLS = new MultiLanguageString(name3);
                                    TreeNode blockNode = new TreeNode(textMLS, m_BlockStyle, TreeViewNodeType.Object);
                                    blockNode.Tag = block;
                                    folderNode.Nodes.Add(blockNode);

                                    if (treeViewOB.SelectedNode == null ||
                                       (treeViewOB.SelectedNode.Type != TreeViewNodeType.Object))
                                    {
                                        treeViewOB.SelectedNode = blockNode;
                                    }
                                }
                            }
                        }
                        break;
                    // Ends this level at the current folder's closing tag, because nested folders
                    // consume their own closing tags in the recursive call. Object elements
                    // therefore have to be self-closing, since an explicit object end tag would
                    // end the folder here.
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Inclusive on both ends, so InRange(n, n, n) is an equality test.
        /// </summary>
        private static bool InRange(int value, int lower, int upper)
        {
            return (value >= lower && value <= upper);
        }

        #region Member attributes

        /// <summary>
        /// Read through the parent on every access; after Dispose sets m_ParentControl to null,
        /// these properties can no longer be used.
        /// </summary>
        private ISettingsService ISettingsService
        {
            get
            {
                return m_ParentControl.ISettingsService;
            }
        }

        private IProgrammingLanguageService IProgrammingLanguages
        {
            get
            {
                return m_ParentControl.IProgrammingLanguageService;
            }
        }

        private VELVOTROInfo PLC
        {
            get
            {
                return m_ParentControl.PLC;
            }
        }

        private readonly StyleInfo m_FolderStyle = new StyleInfo();
        private readonly StyleInfo m_BlockStyle = new StyleInfo();

        /// <summary>
        /// Group name used in every language query, and stored in the settings alongside the
        /// language.
        /// </summary>
        private static string m_StandardGroupName = "Standard";

        private IParentControl m_ParentControl;

        /// <summary>
        /// Filled by ReadTypesFromXml and read by IsTextBoxOBNumberValid.
        /// </summary>
        private readonly List<int> m_ExistingOB = new List<int>();

        /// <summary>
        /// Starts empty, so the first selection, made during FillOBTree, proposes a name only if
        /// the parent's wanted name is also empty.
        /// </summary>
        private string m_LastProposedName = "";

        /// <summary>
        /// Text as it was when the box gained focus; null while it has no focus.
        /// </summary>
        private string m_CurrentContent;

        private ITipInfoProvider m_TipInfoProvider = TipInfoProviderFactory.Create();

        #endregion Member attributes

        /// <summary>
        /// Keeps the read-only description box in the control's background color; skipped during
        /// disposal.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            if (Disposing)
            {
                return;
            }

            base.OnBackColorChanged(e);
            richTextBoxContent.BackColor = BackColor;
        }

        /// <summary>
        /// Returns before calling the base while disposing or when the parent's core object is
        /// deleted. On hide, a non-blank wanted name that differs from the last proposal is marked
        /// as manually changed. Example: the control proposed "A" and the user typed "B"; hiding
        /// sets the flag, and the next show keeps "B". On show, the selected block's name is
        /// proposed unless the flag is set.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Disposing)
            {
                return;
            }

            if (m_ParentControl.IsCoreParentDeleted)
            {
                return;
            }

            base.OnVisibleChanged(e);

            if (!Visible)
            {
                textBoxOBNumber.Enabled = false;
                if (!((NewBlockControl)m_ParentControl).NameManuallyChanged)
                {
                    string wantedBlkName = ((NewBlockControl)m_ParentControl).WantedBlockName;
                    if (!string.IsNullOrWhiteSpace(wantedBlkName) && wantedBlkName != m_LastProposedName)
                    {
                        ((NewBlockControl)m_ParentControl).NameManuallyChanged = true;
                    }
                }
            }
            else
            {
                // activate textbox "OB Number" only if there is at least one leaf in tree
                if (treeViewOB.Nodes.Count > 0)
                {
                    // The number box is enabled again only when the tree has at least one node;
                    // hiding always disables it.
                    textBoxOBNumber.Enabled = true;
                }

                if (treeViewOB.SelectedNode != null && treeViewOB.SelectedNode.Type == TreeViewNodeType.Object)
                {
                    OBType block = treeViewOB.SelectedNode.Tag as OBType;

                    // propose block name only if user didn't change it manually before
                    if (!((NewBlockControl)m_ParentControl).NameManuallyChanged)
                    {
                        ((NewBlockControl)m_ParentControl).WantedBlockName = block.Name;
                        m_LastProposedName = block.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Reloads only the description text from resources when the parent switches language.
        /// </summary>
        private void ParentControl_LanguageChanged(object sender, EventArgs e)
        {
            richTextBoxContent.MultiLanguageText = new MultiLanguageString("richTextBoxContent.Text", GetType());
        }

        #region Overrides

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Detaches from the parent and drops the reference, so members that reach PLC or the
            // services through it cannot be used afterwards.
            m_ParentControl.LanguageChanged -= ParentControl_LanguageChanged;
            m_ParentControl = null;

            // The tip provider is unregistered before the link label it watches is disposed.
            m_TipInfoProvider.Unregister(moreLinkLabel);
            moreLinkLabel.Dispose();
            moreLinkLabel = null;

            m_TipInfoProvider = null;

            treeViewOB.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Overrides

        #region Component Designer generated code

        /// <summary>
        /// Private backing events raised directly by the validation code and filled through the
        /// explicit AddError and RemoveError accessors.
        /// </summary>
        private event AddErrorHandler m_AddErrorHandler;
        private event RemoveErrorHanlder m_RemoveErrorHandler;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Siemens.Automation.UI.Controls.Label labelDescription;
        /// <summary>
        /// Object nodes carry an OBType in their Tag; folder nodes get no Tag.
        /// </summary>
        private Siemens.Automation.UI.Controls.TreeView treeViewOB;
        private Siemens.Automation.UI.Controls.TextBox textBoxOBNumber;
        private Siemens.Automation.UI.Controls.ComboBox comboBoxLanguage;
        /// <summary>
        /// Filled in Initialize: the OB icon at index 0 and the folder icon at index 1.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        private Siemens.Automation.UI.Controls.Label labelOBNumber;
        private Siemens.Automation.UI.Controls.Label labelLanguage;
        private Siemens.Automation.UI.Controls.TextBox richTextBoxContent;
        private Siemens.Automation.UI.Controls.LinkLabel moreLinkLabel;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(Siemens.Welrator.PlcLanguages.BlockLogic.TypeDetailsOB));

            labelDescription = new Siemens.Automation.UI.Controls.Label();
            treeViewOB = new Siemens.Automation.UI.Controls.TreeView();
            imageList1 = new System.Windows.Forms.ImageList(components);
            textBoxOBNumber = new Siemens.Automation.UI.Controls.TextBox();
            comboBoxLanguage = new Siemens.Automation.UI.Controls.ComboBox();
            labelOBNumber = new Siemens.Automation.UI.Controls.Label();
            labelLanguage = new Siemens.Automation.UI.Controls.Label();
            richTextBoxContent = new Siemens.Automation.UI.Controls.TextBox();
            moreLinkLabel = new Siemens.Automation.UI.Controls.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(textBoxOBNumber)).BeginInit();
            SuspendLayout();

            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            DpiAwarenessHelper.ApplyAutoScaleMode(this);

            resources.ApplyResources(labelDescription, "labelDescription");
            labelDescription.Name = "labelDescription";
            treeViewOB.VelrariaeHorizontalScroll = true;
            resources.ApplyResources(treeViewOB, "treeViewOB");
            treeViewOB.DisplayContextMenu = false;
            treeViewOB.ImageList = imageList1;
            treeViewOB.Name = "treeViewOB";
            treeViewOB.RootNodeOn = true;
            treeViewOB.ShowObjectIcons = true;
            treeViewOB.ShowSelectionAlways = true;
            treeViewOB.BackColor = ThemeManager.Instance.DefaultTheme.Color.GridBody;
            treeViewOB.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(treeViewOB_MouseDoubleClick);
            treeViewOB.SelectionChanged += new System.EventHandler<System.EventArgs>(treeViewOB_SelectionChanged);
            imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(imageList1, "imageList1");
            imageList1.TransparentColor = System.Drawing.Color.Transparent;
            textBoxOBNumber.AllowDrop = true;
            textBoxOBNumber.DisplayContextMenu = false;
            resources.ApplyResources(textBoxOBNumber, "textBoxOBNumber");
            textBoxOBNumber.Name = "textBoxOBNumber";
            textBoxOBNumber.NumericOnly = true;
            textBoxOBNumber.Leave += new System.EventHandler(tb_Leave);
            textBoxOBNumber.Validating += new System.ComponentModel.CancelEventHandler(textBoxOBNumber_Validating);
            textBoxOBNumber.Enter += new System.EventHandler(tb_Enter);
            textBoxOBNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(tb_KeyDown);
            textBoxOBNumber.TextChanged += new System.EventHandler(textBoxOBNumber_TextChanged);
            comboBoxLanguage.DisplayContextMenu = true;
            comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxLanguage.FormattingEnabled = true;
            resources.ApplyResources(comboBoxLanguage, "comboBoxLanguage");
            comboBoxLanguage.ItemHeight = DpiAwarenessHelper.GetScaledValue(12);
            comboBoxLanguage.Name = "comboBoxLanguage";
            resources.ApplyResources(labelOBNumber, "labelOBNumber");
            labelOBNumber.Name = "labelOBNumber";
            resources.ApplyResources(labelLanguage, "labelLanguage");
            labelLanguage.Name = "labelLanguage";
            resources.ApplyResources(richTextBoxContent, "richTextBoxContent");
            richTextBoxContent.BorderWidth = new Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth(0, 0, 0, 0);
            richTextBoxContent.Multiline = true;
            richTextBoxContent.Name = "richTextBoxContent";
            richTextBoxContent.WordWrap = true;
            richTextBoxContent.ReadOnly = true;
            richTextBoxContent.TabStop = false;
            resources.ApplyResources(moreLinkLabel, "moreLinkLabel");
            moreLinkLabel.Name = "moreLinkLabel";
            resources.ApplyResources(this, "$this");
            Controls.Add(moreLinkLabel);
            Controls.Add(richTextBoxContent);
            Controls.Add(labelLanguage);
            Controls.Add(labelOBNumber);
            Controls.Add(comboBoxLanguage);
            Controls.Add(textBoxOBNumber);
            Controls.Add(treeViewOB);
            Controls.Add(labelDescription);
            Name = "TypeDetailsOB";
            ((System.ComponentModel.ISupportInitialize)(textBoxOBNumber)).EndInit();
            ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #region nested types

        /// <summary>
        /// Tag data for an object node. Number and the library object are fixed at construction,
        /// and the library object is null when the library lookup found nothing. Name stays
        /// writable so ReadTypesFromXml can replace a taken name with a unique one.
        /// </summary>
        private sealed class OBType
        {
            public OBType(string name, int number, IIECPLObject iecplObject)
            {
                m_Name = name;
                m_Number = number;
                m_IECPLObject = iecplObject;
            }

            public string Name
            {
                set
                {
                    m_Name = value;
                }
                get
                {
                    return m_Name;
                }
            }

            public int Number
            {
                get
                {
                    return m_Number;
                }
            }

            public IIECPLObject IECPLObject
            {
                get
                {
                    return m_IECPLObject;
                }
            }

            private string m_Name;
            private readonly int m_Number;
            private readonly IIECPLObject m_IECPLObject;
        }

        #endregion nested types
    }
}
