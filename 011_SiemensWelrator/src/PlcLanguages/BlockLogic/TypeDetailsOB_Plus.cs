/*
 * Implements the OB-specific details panel of a new-block dialog: it lists the OB types the PLC
 * can still accept, lets the user pick a programming language and a block number, and writes the
 * result into a new-block command. The parent control supplies the PLC, the parent object,
 * services and validation, and it commits the creation. Initialize must run before use: it
 * registers the number spin callbacks, loads the icons, fills the tree and restores the last
 * language. Selecting a tree node drives the rest: it updates the description, help link, language
 * list, proposed block name, cycle-time visibility and the number controls. The state shared
 * between these steps is the selected OB type, the chosen number and the last proposed name.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Authentication;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.OpenUserAdministration;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls.NCPaintSupport;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.UI.NewBlock.Provider;
using Siemens.Welrator.Lang.BlockHandling.UI.NewBlock.Provider.Interface;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using Label = Siemens.Automation.UI.Controls.Label;
using TreeView = Siemens.Automation.UI.Controls.TreeView;
using TreeNode = Siemens.Automation.UI.Controls.TreeNode;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using LinkLabel = Siemens.Automation.UI.Controls.LinkLabel;
using RadioButton = Siemens.Automation.UI.Controls.RadioButton;
using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   /// <summary>
   /// The panel's behavior is reached through the explicit ITypeDetailsControl members, so callers
   /// use it through that interface.
   /// </summary>
   internal class TypeDetailsOB_Plus : UserControl, ITypeDetailsControl
   {
      public TypeDetailsOB_Plus(IParentControl parentControl, ITypeDetailsSettings settings)
      {
         InitializeComponent();
         UIHelper.ApplyFix(Controls);

         // A null subtype list means no filter, and every available OB type is shown; a non-null
         // list limits the tree to those "OB.<TypeName>" subtypes.
         m_FilterSubtypes = settings.OBSubtypeStrings;

         labelDescription.MultiLanguageText = new MultiLanguageString("labelDescription.Text", GetType());
         labelLanguage.MultiLanguageText = new MultiLanguageString("labelLanguage.Text", GetType());
         labelOBNumber.MultiLanguageText = new MultiLanguageString("labelOBNumber.Text", GetType());

         moreLinkLabel.MultiLanguageText = new MultiLanguageString("moreLinkLabel.Text", GetType());
         richTextBoxContent.MultiLanguageText = new MultiLanguageString("richTextBoxContent.Text", GetType());

         radioButtonAutomatic.MultiLanguageText = new MultiLanguageString("radioButtonAutomatic.Text", GetType());
         radioButtonManual.MultiLanguageText = new MultiLanguageString("radioButtonManual.Text", GetType());

         ToolTipInfo toolTipWindow = new ToolTipInfo(new MultiLanguageString("radioButtonAutomaticTT", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService"), new MultiLanguageString(string.Empty));
         toolTipWindow.ToolTipDrawPosition = ToolTipCursorRelativePosition.TopRight;
         toolTipWindow.ToolTipWidth = 0;
         toolTipWindow.HelpID = "oh-hlp:CTPLC/4002";
         toolTipWindow.SetToolTip(radioButtonAutomatic);

         ToolTipInfo toolTipManual = new ToolTipInfo(new MultiLanguageString("radioButtonManualTT", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService"), new MultiLanguageString(string.Empty));
         toolTipManual.ToolTipDrawPosition = ToolTipCursorRelativePosition.TopRight;
         toolTipManual.ToolTipWidth = 0;
         toolTipManual.HelpID = "oh-hlp:CTPLC/4001";
         toolTipManual.SetToolTip(radioButtonManual);


         // Both radio-button tooltips are registered with the shared tip provider so it can show
         // them; Dispose later disposes that provider.
         m_TipInfoProvider.Register((IToolTipNotifications<ToolTipInfoEventArgs>)toolTipWindow);
         m_TipInfoProvider.Register((IToolTipNotifications<ToolTipInfoEventArgs>)toolTipManual);
         
         parentControl.LanguageChanged += new EventHandler(ParentControl_LanguageChanged);
         m_ParentControl = parentControl;

         // The target is captured once and reused for every language lookup, so the combo box and
         // the saved setting refer to the same controller target.
         m_Target = PLC.ControllerTarget;

         // treeViewOB configure folder
         m_FolderStyle.FontColor = treeViewOB.FolderDefaultStyle.FontColor;
         m_FolderStyle.Font = treeViewOB.FolderDefaultStyle.Font;
         m_FolderStyle.BackColor = treeViewOB.FolderDefaultStyle.BackColor;
         // Icon index 1 is the folder icon and index 0 is the OB icon, matching the order in which
         // Initialize adds them to imageList1.
         m_FolderStyle.DisabledFolderClosedIconIndex = 1;
         m_FolderStyle.DisabledFolderOpenedIconIndex = 1;
         m_FolderStyle.FolderClosedIconIndex = 1;
         m_FolderStyle.FolderOpenedIconIndex = 1;

         // treeViewOB configure block
         m_BlockStyle.FontColor = treeViewOB.FolderDefaultStyle.FontColor;
         m_BlockStyle.Font = treeViewOB.FolderDefaultStyle.Font;
         m_BlockStyle.BackColor = treeViewOB.FolderDefaultStyle.BackColor;
         m_BlockStyle.DisabledObjectIconIndex = 0;
         m_BlockStyle.ObjectIconIndex = 0;

         moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCBasics/14";
         m_TipInfoProvider.Register(moreLinkLabel);

         // Increment is 0 and the range spans all ints, so the spin steps come from the callbacks
         // registered in Initialize, which jump to free block numbers. MaxLength 9 keeps a typed
         // value inside int range.
         numericUpDownNumber.Increment = 0;
         numericUpDownNumber.MultipleIncrementValue = false;
         numericUpDownNumber.Minimum = int.MinValue;
         numericUpDownNumber.Maximum = int.MaxValue;
         numericUpDownNumber.MaxLength = 9;

         ErrorProvider errorProvider = new ErrorProvider();
         ErrorProvider.RegisterErrorProvider(textBoxCycleTime, errorProvider);
         // The facade links the cycle-time box to its error provider, and the adapter assigned
         // next supplies the value and validity that CanCreate and FillNewBlockCommand read.
         m_CycleTimeTextBoxFacade = new TextBoxFacade(textBoxCycleTime, errorProvider);

         m_CycleTimeAdapter = new PropertyAdapterCycleTimeCreation(this, PLC);
         m_CycleTimeTextBoxFacade.Adapter = m_CycleTimeAdapter;
         SetCyclicInterruptLabelText(m_CycleTimeAdapter.UITimeUnit);

         // The cycle-time fields stay hidden until a CyclicInterrupt type is selected in
         // treeViewOB_SelectionChanged.
         labelCycleTime.Visible = false;
         textBoxCycleTime.Visible = false;

         // A parent is a unit block only if it lies inside a non-default unit. A missing
         // UnitManager or containing unit leaves this false, and then MainSafety stays in the
         // language list.
         ISwUnit parentUnit = this.PLC.UnitManager?.GetContainingUnit(this.CoreParent);
         m_UnitBlock = (parentUnit != null) && !parentUnit.IsDefaultUnit;
      }

      protected VELVOTROInfo PLC
      {
         get { return m_ParentControl.PLC; }
      }

      protected ICoreObject CoreParent
      {
         get { return m_ParentControl.Parent; }
      }

      ISettingsService ISettingsService
      {
         get { return m_ParentControl.ISettingsService; }
      }

      IProgrammingLanguageService IProgrammingLanguages
      {
         get { return m_ParentControl.IProgrammingLanguageService; }
      }

      /// <summary>
      /// True whenever a subtype filter was passed in, which makes FillOBTree call ApplyFilter for
      /// each type.
      /// </summary>
      bool FilterDialog
      {
         get { return m_FilterSubtypes != null; }
      }

      private void radioButtonAutomatic_CheckedChanged(object sender, EventArgs e)
      {
         NumericUpDownNumberEditable();
      }

      private void numericUpDownNumber_Enter(object sender, EventArgs e)
      {
         numericUpDownNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
         m_ParentControl.ShowRolloutTip(numericUpDownNumber, String.Empty);
      }

      private void numericUpDownNumber_Leave(object sender, EventArgs e)
      {
         m_ParentControl.HideRolloutTip();
      }

      /// <summary>
      /// In manual mode each edit is validated at once against the selected OB type. Any subscribed
      /// remove-error handler is then told about the number control on every text change.
      /// </summary>
      private void numericUpDownNumber_TextChanged(object sender, EventArgs e)
      {
         if (radioButtonManual.Enabled && radioButtonManual.Checked)
         {
            m_ParentControl.ValidateNumber(numericUpDownNumber, m_SelectedOBType);
         }

         if (m_RemoveErrorHandler != null)
         {
            bool errorRemoved;
            m_RemoveErrorHandler.Invoke(numericUpDownNumber, out errorRemoved);
         }
      }

      /// <summary>
      /// This is skipped while the dialog aborts and in automatic mode. ValidateNumber's result
      /// becomes e.Cancel, so focus stays on an invalid number and m_Number keeps only accepted
      /// values.
      /// </summary>
      private void numericUpDownNumber_Validating(object sender, CancelEventArgs e)
      {
         if (m_ParentControl.IsAborting)
            return;

         if (radioButtonAutomatic.Enabled && radioButtonAutomatic.Checked)
            return;

         e.Cancel = m_ParentControl.ValidateNumber(numericUpDownNumber, m_SelectedOBType);
         if (!e.Cancel)
         {
            m_Number = (int)numericUpDownNumber.Value;
         }
      }

      /// <summary>
      /// This spin-up callback starts one above the current value and asks the factory for the next
      /// free OB number of the selected subtype. For example, with value 3 it searches from 4 and
      /// might return 5 if 4 is taken. It needs a selected node whose Tag is an IOBType.
      /// </summary>
      private string numericUpDownNumber_Increment()
      {
         int actNumber = (int)numericUpDownNumber.Value + 1;
         m_ParentControl.HideRolloutTip();
         IOBType obType = treeViewOB.SelectedNode.Tag as IOBType;
         string subtype = "OB." + obType.TypeName;

         int newNumber = PLC.Factory.GetNextFreeBlockNumber(BlockClass.OB, actNumber, subtype);
         return numericUpDownNumber.Text = newNumber.ToString();
      }

      /// <summary>
      /// This mirrors the increment callback: it starts one below the current value and looks for
      /// the previous free number of the same subtype.
      /// </summary>
      private string numericUpDownNumber_Decrement()
      {
         int actNumber = (int)numericUpDownNumber.Value - 1;
         m_ParentControl.HideRolloutTip();
         IOBType obType = treeViewOB.SelectedNode.Tag as IOBType;
         string subtype = "OB." + obType.TypeName;

         int newNumber = PLC.Factory.GetPreviousFreeBlockNumber(BlockClass.OB, actNumber, subtype);
         return numericUpDownNumber.Text = newNumber.ToString();
      }

      /// <summary>
      /// Only object nodes are handled, so selecting a folder changes nothing. The description and
      /// help link come from the library entry of the type's default interface type.
      /// </summary>
      private void treeViewOB_SelectionChanged(object sender, EventArgs e)
      {
         if (treeViewOB.SelectedNode?.Type == TreeViewNodeType.Object)
         {
            VelvoTroLibMeta PlcLibMeta = this.PLC.PlcLibrary.Meta;
            IOBTypeInternal obNode = (IOBTypeInternal)treeViewOB.SelectedNode.Tag;
            int obTypeLibraryNumber = ((IOBType)obNode).GetLibraryNumber(obNode.ObInterfaceTypeDefault);
            richTextBoxContent.MultiLanguageText = PlcLibMeta.GetOBToolTip(obTypeLibraryNumber);
            RefreshLanguageComboBox();
            // The name is replaced only while it still equals the last proposal, so a name the
            // user typed survives a type change. At first the last proposal is empty, so an empty
            // name gets filled in.
            if (((NewBlockControl)m_ParentControl).WantedBlockName == m_LastProposedName)
            {
               var blockService = CoreParent.GetCommonService<IBlockService>();
               ((NewBlockControl)m_ParentControl).WantedBlockName = GetEntityName(CoreParent, obNode);
               m_LastProposedName = ((NewBlockControl)m_ParentControl).WantedBlockName;
            }

            if (obNode.TypeName.Equals(@"CyclicInterrupt"))
            {
               labelCycleTime.Visible = true;
               textBoxCycleTime.Visible = true;
            }
            else
            {
               labelCycleTime.Visible = false;
               textBoxCycleTime.Visible = false;
            }

            // The editability step runs first and stores m_SelectedOBType. The range step then
            // picks the first free number for this type.
            NumericUpDownNumberEditable();

            SetNumericUpDownRange(obNode);

            var helpString = PlcLibMeta.GetOBHelpFile(obTypeLibraryNumber);
            // The generic help link is used when the library has no help entry for this OB type.
            if (string.IsNullOrEmpty(helpString))
            {
               moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCBasics/14";
            }
            else
            {
               moreLinkLabel.LinkLabelData = helpString;
            }
         }
      }

      /// <summary>
      /// A left double-click on the node that is already selected commits creation at once, but
      /// only for OB nodes, not folders.
      /// </summary>
      private void treeViewOB_MouseDoubleClick(object sender, MouseEventArgs e)
      {
         if (e.Button != MouseButtons.Left)
            return;

         TreeNode clickedNode = treeViewOB.GetNodeAt(e.Location);
         if ((treeViewOB.SelectedNode != null) && (treeViewOB.SelectedNode == clickedNode))
         {
            if (treeViewOB.SelectedNode.Type == TreeViewNodeType.Object)
            {
               m_ParentControl.CommitCreation();
            }
         }
      }

      /// <summary>
      /// The committed choice is remembered as a language value, so RefreshLanguageComboBox can
      /// select it again after another OB type is picked.
      /// </summary>
      private void comboBoxLanguage_SelectionChangeCommitted(object sender, EventArgs e)
      {
         m_LastSelectedLanguage = IProgrammingLanguages.GetProgrammingLanguage(m_Target, (MultiLanguageString)comboBoxLanguage.SelectedItem, m_StandardGroupName);
      }

      protected void ParentControl_LanguageChanged(object sender, EventArgs e)
      {
         richTextBoxContent.MultiLanguageText = new MultiLanguageString("richTextBoxContent.Text", GetType());
      }

      #region ITypeDetailsControl Members

      /// <summary>
      /// The order matters: the OB icon goes into image index 0 and the folder icon into index 1,
      /// as the styles expect. FillOBTree then selects a node, and the language saved in settings
      /// is loaded and the combo box refreshed again to apply it.
      /// </summary>
      void ITypeDetailsControl.Initialize()
      {
         numericUpDownNumber.AddUpDownCallbacks(numericUpDownNumber_Increment, numericUpDownNumber_Decrement);

         radioButtonAutomatic.Checked = true;

         ResourceManager resourceManager = new ResourceManager(CodeBlockData.FullName, typeof(CodeBlockData).Assembly);
         using (Icon icon = (Icon)resourceManager.GetObject("$this.OB.Icon"))
         {
            imageList1.Images.Add(icon);
         }

         resourceManager = BlockLogicResource.ResourceManager;
         using (Icon icon = (Icon)resourceManager.GetObject("IconSystemFolderProgramBlocks"))
         {
            imageList1.Images.Add(icon);
         }

         FillOBTree();

         m_LastSelectedLanguage = GetProgrammingLanguageSetting();
         RefreshLanguageComboBox();

         // The spin value is written back as text so that m_Number starts from a parsable value
         // even when no free number was found.
         numericUpDownNumber.Text = this.numericUpDownNumber.Value.ToString();
         m_Number = int.Parse(numericUpDownNumber.Text);
      }

      /// <summary>
      /// Closed undoes the language subscription and the spin callbacks set up in the constructor
      /// and Initialize.
      /// </summary>
      void ITypeDetailsControl.Closed()
      {
         m_ParentControl.LanguageChanged -= new EventHandler(ParentControl_LanguageChanged);
         numericUpDownNumber.RemoveUpDownCallbacks();
      }

      /// <summary>
      /// Creation needs an OB node, not a folder, and a valid cycle time from the adapter.
      /// </summary>
      bool ITypeDetailsControl.CanCreate()
      {
         if (treeViewOB.SelectedNode == null || treeViewOB.SelectedNode.Type != TreeViewNodeType.Object)
            return false;

         return m_CycleTimeAdapter.IsValid();
      }

      /// <summary>
      /// Nothing is stored when no language is selected. Otherwise the language is saved as its
      /// integer value together with the group name, and GetProgrammingLanguageSetting reads it
      /// back.
      /// </summary>
      void ITypeDetailsControl.SaveSettings()
      {
         if (comboBoxLanguage.SelectedItem == null)
            return;

         MultiLanguageString selctetLanguage = (MultiLanguageString)comboBoxLanguage.SelectedItem;
         int lastSelectedLanguage = (int)IProgrammingLanguages.GetProgrammingLanguage(m_Target, selctetLanguage, m_StandardGroupName);

         ISettingsService.SetValue("BlockLogic/Language/Welrator-PlcLanguages-LastOBLanguage", lastSelectedLanguage);
         ISettingsService.SetValue("BlockLogic/Language/Welrator-PlcLanguages-LastOBGroup", m_StandardGroupName);
      }

      /// <summary>
      /// This needs a selected OB node, which CanCreate ensures. The number found here is the
      /// library number of the chosen interface type, used only to find the library OB; the block
      /// number passed on is m_Number. If the library has no matching OB, it returns false and adds
      /// no arguments.
      /// </summary>
      bool ITypeDetailsControl.FillNewBlockCommand(ICommand cmdNewBlock)
      {
         IOBTypeInternal selectedOB = (IOBTypeInternal)treeViewOB.SelectedNode.Tag;

         bool optimized = true;
         int obNumber = DetermineObNumber(selectedOB, optimized);

         var lookupCriteria = new LookupOrganizationBlock(obNumber);
         IIECPLObject libraryItem = PLC.PlcLibrary.LookupInLibrary(lookupCriteria)?.ConcretePart;
         if (libraryItem == null)
            return false;

         ProgrammingLanguage language = IProgrammingLanguages.GetProgrammingLanguage(PLC.ControllerTarget, (MultiLanguageString)comboBoxLanguage.SelectedItem, m_StandardGroupName);

         cmdNewBlock.Arguments.Add("LibraryOB", libraryItem.CoreObject);
         cmdNewBlock.Arguments.Add("Type", BlockClass.OB);
         cmdNewBlock.Arguments.Add("Number", m_Number);
         cmdNewBlock.Arguments.Add("AutoNumber", radioButtonAutomatic.Checked);
         cmdNewBlock.Arguments.Add("Language", language);
         cmdNewBlock.Arguments.Add("OnlySymbolicAccess", optimized.ToString());

         // Only cyclic interrupts get a cycle time, passed as the adapter's normalised value in
         // string form.
         if (selectedOB.TypeName.Equals(@"CyclicInterrupt"))
         {
            decimal cyclicTime = m_CycleTimeAdapter.NormalisedValue;
            cmdNewBlock.Arguments.Add("CyclicTime", cyclicTime.ToString());
         }

         return true;
      }

      void ITypeDetailsControl.UpdateHeaderAttributes()
      {
         m_ParentControl.RestoreHeaderAttributes(true);
      }

      /// <summary>
      /// OK needs at least one available OB type and at least one language for the selection.
      /// </summary>
      bool ITypeDetailsControl.EnableOK
      {
         get { return (treeViewOB.Nodes.Count > 0) && (comboBoxLanguage.Items.Count > 0); }
      }

      /// <summary>
      /// Both event accessors store handlers in private events. TextChanged invokes the
      /// remove-error handlers.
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
               m_AddErrorHandler -= value;
         }
      }

      event RemoveErrorHanlder ITypeDetailsControl.RemoveError
      {
         add
         {
            m_RemoveErrorHandler += value;
         }
         remove
         {
            if (m_RemoveErrorHandler != null)
               m_RemoveErrorHandler -= value;
         }
      }

      #endregion

      /// <summary>
      /// The description box copies the panel's background color so that it looks like a label.
      /// This is skipped during disposal.
      /// </summary>
      protected override void OnBackColorChanged(EventArgs e)
      {
         if (Disposing)
            return;

         base.OnBackColorChanged(e);

         this.richTextBoxContent.BackColor = BackColor;
      }

      /// <summary>
      /// It returns early when the tree is gone or the parent object was deleted, because the code
      /// below reads the tree and the parent's name state.
      /// </summary>
      protected override void OnVisibleChanged(EventArgs e)
      {
         if (treeViewOB == null || Disposing || IsDisposed || treeViewOB.IsDisposed)
            return;

         if (m_ParentControl.IsCoreParentDeleted)
            return;

         base.OnVisibleChanged(e);

         // When the panel is hidden, a non-blank name that differs from the last proposal is
         // marked as manually changed, so showing the panel again does not overwrite it.
         if (!Visible)
         {
            this.numericUpDownNumber.Enabled = false;

            if (!((NewBlockControl)m_ParentControl).NameManuallyChanged)
            {
               var currName = ((NewBlockControl)m_ParentControl).WantedBlockName;
               if (!string.IsNullOrWhiteSpace(currName) && currName != m_LastProposedName)
               {
                  ((NewBlockControl)m_ParentControl).NameManuallyChanged = true;
               }
            }
         }
         else
         {
            // When shown again, the number box is editable only in manual mode, and a fresh name
            // is proposed unless the user changed it.
            if (!radioButtonAutomatic.Checked)
               this.numericUpDownNumber.Enabled = true;

            if (treeViewOB.SelectedNode?.Type == TreeViewNodeType.Object)
            {
               var obNode = (IOBTypeInternal)treeViewOB.SelectedNode.Tag;

               if (!((NewBlockControl)m_ParentControl).NameManuallyChanged)
               {
                  var blockService = CoreParent.GetCommonService<IBlockService>();
                  ((NewBlockControl)m_ParentControl).WantedBlockName = GetEntityName(CoreParent, obNode);
                  m_LastProposedName = ((NewBlockControl)m_ParentControl).WantedBlockName;
               }
            }
         }
      }
      #region minor functions

      /// <summary>
      /// Each MDD OB type is shown only if the existing OBs of its subtype, plus those of the
      /// subtypes in MaxInstRefs, stay below MaximumInstances. Counting removes matched blocks from
      /// the lists, so a block counted once is not counted again for a later type.
      /// </summary>
      protected void FillOBTree()
      {
         IMDDServiceOBTypes mddServiceDataset = PLC.MDD.OBTypes;
         if (mddServiceDataset != null)
         {
            var blockService = CoreParent.GetCommonService<IBlockService>();

            IList<ICoreObject> obBlocks = blockService.GetBlocksByTypeAndLanguage(CoreParent, BlockClass.OB, ProgrammingLanguage.Unknown).Cast<ICoreObject>().ToList();
            // This copy is a second list that is consumed separately for the referenced subtypes,
            // so removals made for the type's own count do not hide blocks from the reference
            // counts.
            var deepCopy = new List<ICoreObject>(obBlocks);

            foreach (string displayName in mddServiceDataset.DisplayNames)
            {
               IOBType obType = mddServiceDataset.GetOBTypeByDisplayName(displayName);
               if (obType != null)
               {
                  // check for avaible OB type
                  int instances = GetNumberOfBlocksBySubtype(obBlocks, "OB." + obType.TypeName);
                  if (obType.MaxInstRefs.Count > 0)
                  {
                     foreach (string refOBType in obType.MaxInstRefs)
                     {
                        instances = instances + GetNumberOfBlocksBySubtype(deepCopy, "OB." + refOBType);
                     }
                  }

                  // Example: with MaximumInstances 1 and one existing block of that subtype,
                  // instances is 1 and the type is left out.
                  if (instances < obType.MaximumInstances)
                  {
                     if (FilterDialog == true)
                     {
                        if (ApplyFilter("OB." + obType.TypeName) == false)
                           continue;
                     }

                     TreeNode treeNode = new TreeNode(new MultiLanguageString(obType.DisplayName), m_BlockStyle, TreeViewNodeType.Object);
                     treeNode.Tag = obType;
                     treeViewOB.Nodes.Add(treeNode);
                  }
               }
            }
         }

         // With no available OB types, all inputs are disabled and EnableOK reports false.
         if (treeViewOB.Nodes.Count == 0)
         {
            comboBoxLanguage.Enabled = false;
            treeViewOB.Enabled = false;
            numericUpDownNumber.Enabled = false;

            radioButtonAutomatic.Enabled = false;
            radioButtonManual.Enabled = false;
            return;
         }

         // The first node is selected and the handler is called directly, so the description,
         // languages, name and number are filled for it.
         if (treeViewOB.SelectedNode == null)
         {
            treeViewOB.SelectedNode = (TreeNode)treeViewOB.Nodes[0];
            treeViewOB_SelectionChanged(this, EventArgs.Empty);
         }
      }

      /// <summary>
      /// The converted instance name is used as a format string with argument 1. With a default
      /// namespace, the unique name is looked up under "&lt;namespace&gt;." and then that prefix's
      /// length is cut off. For example, "NS" gives the prefix "NS.", and its 3 characters are
      /// removed from the result.
      /// </summary>
      string GetEntityName(ICoreObject parent, IOBTypeInternal obType)
      {
         INamespaceConformantNameConverter converter = new NamespaceConformantOBNameProvider();
         var namespaceCompatableName = converter.GetNamespaceCompatableName(obType.InstanceName);

         var blockService = CoreParent.GetCommonService<IBlockService>();

         string defaultNamespace = ((NewBlockControl)m_ParentControl).DefaultNamespace;
         // Without a default namespace, the unique name is looked up for CoreParent with the
         // formatted converted name.
         if (string.IsNullOrEmpty(defaultNamespace))
         {
            return blockService.GetUniqueName(CoreParent, string.Format(namespaceCompatableName, 1));
         }

         string defNamespaceNameSpace = defaultNamespace + '.';
         var nameSpaceLen = defNamespaceNameSpace.Length;

         string tmpName = blockService.GetUniqueName(parent, defNamespaceNameSpace + string.Format(namespaceCompatableName, 1));

         return tmpName.Remove(0, nameSpaceLen);
      }

      /// <summary>
      /// It returns true when no filter is set or the filter contains the subtype.
      /// </summary>
      bool ApplyFilter(string obTypeName)
      {
         bool bCreate = true;

         if (m_FilterSubtypes != null)
         {
            if (!m_FilterSubtypes.Contains(obTypeName))
            {
               bCreate = false;
            }
         }
         return bCreate;
      }

      /// <summary>
      /// This counts blocks whose subtype starts with the given prefix and removes them from the
      /// list the caller passed. It walks backwards so that RemoveAt does not shift elements that
      /// have not been checked yet. A null or empty list gives 0.
      /// </summary>
      private static int GetNumberOfBlocksBySubtype(IList<ICoreObject> obBlocks, string subtype)
      {
         if (obBlocks == null || obBlocks.Count == 0)
            return 0;

         int attachedObs = 0;

         // main loop
         for (int idx = obBlocks.Count - 1; idx >= 0; idx--)
         {
            ICoreObject currBlock = obBlocks[idx];

            // match obType
            if (currBlock.GetCoreSubtype().StartsWith(subtype))
            {
               // remove
               obBlocks.RemoveAt(idx);
               attachedObs++;
            }
         }
         return attachedObs;
      }

      /// <summary>
      /// On a miss it returns false and still sets the out value to the first entry, which the
      /// exception message in DetermineObNumber uses.
      /// </summary>
      private static bool GetOInterfaceType(List<OBInterfaceType> oBInterfaceTypes, string typeName, out OBInterfaceType obInterfaceType)
      {
         foreach (OBInterfaceType curObInterfaceType in oBInterfaceTypes)
         {
            if (typeName == curObInterfaceType.typename)
            {
               obInterfaceType = curObInterfaceType;
               return true;
            }
         }

         obInterfaceType = oBInterfaceTypes[0];
         return false;
      }

      /// <summary>
      /// A single interface type decides the number directly. Otherwise the lookup tries "Improved"
      /// (or "Classic" when not optimized), then "None", then the type's default name, and it
      /// throws if none matches.
      /// </summary>
      private static int DetermineObNumber(IOBTypeInternal selectedOB, bool optimized)
      {
         if (1 == selectedOB.OBInterfaceTypes.Count)
            return selectedOB.OBInterfaceTypes[0].librarynumber;
         else if (optimized)
         {
            if (GetOInterfaceType(selectedOB.OBInterfaceTypes, "Improved", out OBInterfaceType obInterfaceType))
               return obInterfaceType.librarynumber;
         }
         else
         {
            if (GetOInterfaceType(selectedOB.OBInterfaceTypes, "Classic", out OBInterfaceType obInterfaceType))
               return obInterfaceType.librarynumber;
         }

         if (GetOInterfaceType(selectedOB.OBInterfaceTypes, "None", out OBInterfaceType noneOBInterfaceType))
            return noneOBInterfaceType.librarynumber;

         if (GetOInterfaceType(selectedOB.OBInterfaceTypes, selectedOB.ObInterfaceTypeDefault, out OBInterfaceType defaultOBInterfaceType))
            return defaultOBInterfaceType.librarynumber;

         throw new BlockLogicException("Error to determine OB number for OB '" + defaultOBInterfaceType.displayname + "'!");
      }

      /// <summary>
      /// The list is rebuilt for the selected type. An Unknown remembered language selects the
      /// first entry, and a remembered language that this type does not offer also falls back to
      /// the first entry.
      /// </summary>
      private void RefreshLanguageComboBox()
      {
         comboBoxLanguage.Items.Clear();
         MultiLanguageString[] languages;

         if (treeViewOB.SelectedNode != null)
         {
            IOBType obType = treeViewOB.SelectedNode.Tag as IOBType;

            if (obType != null)
            {
               languages = GetOBProgrammingLanguages(obType);
               comboBoxLanguage.Items.AddRange(languages);
               if (m_LastSelectedLanguage == ProgrammingLanguage.Unknown)
               {
                  if (comboBoxLanguage.Items.Count > 0)
                     comboBoxLanguage.SelectedIndex = 0;
               }
               else
               {
                  comboBoxLanguage.SelectedItem = IProgrammingLanguages.GetProgrammingLanguageString(m_Target, m_LastSelectedLanguage, m_StandardGroupName);
                  if ((comboBoxLanguage.SelectedItem == null) && (comboBoxLanguage.Items.Count > 0))
                     comboBoxLanguage.SelectedIndex = 0;
               }
            }
         }
      }

      /// <summary>
      /// It starts from the Standard-group languages for the OB subtype. For unit blocks MainSafety
      /// is removed, and a non-empty RestrictedOnLanguages list then narrows the result to the
      /// shared entries.
      /// </summary>
      private MultiLanguageString[] GetOBProgrammingLanguages(IOBType obType)
      {
         string subtype = "OB." + obType.TypeName;
         MultiLanguageString[] languageArray = this.IProgrammingLanguages.GetProgrammingLanguagesByGroupAndSubType(m_Target, BlockClass.OB, subtype, m_StandardGroupName, true);

         if (m_UnitBlock)
         {
            IList<MultiLanguageString> languages = languageArray
               .Where(language => !Equals(language, IProgrammingLanguages.GetProgrammingLanguageString(m_Target, ProgrammingLanguage.MainSafety, m_StandardGroupName)))
               .ToList();

            languageArray = languages.ToArray();
         }

         if (obType.RestrictedOnLanguages.Count > 0)
         {
            IEnumerable<MultiLanguageString> commonLanguages = languageArray.Intersect(ConvertLanguagesIntoLanguageStrings(obType.RestrictedOnLanguages));
            return commonLanguages.ToArray();
         }
         else
         {
            return languageArray;
         }
      }

      private MultiLanguageString[] ConvertLanguagesIntoLanguageStrings(List<ProgrammingLanguage> restrictedOnLanguages)
      {
         List<MultiLanguageString> commonLanguages = new List<MultiLanguageString>();

         foreach (var language in restrictedOnLanguages)
         {
            MultiLanguageString commonString = IProgrammingLanguages.GetProgrammingLanguageString(language, m_StandardGroupName);
            commonLanguages.Add(commonString);
         }

         return commonLanguages.ToArray();
      }

      /// <summary>
      /// A missing or unreadable setting gives Unknown, so the combo box then falls back to its
      /// first entry.
      /// </summary>
      ProgrammingLanguage GetProgrammingLanguageSetting()
      {
         try
         {
            return (ProgrammingLanguage)ISettingsService.GetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-LastOBLanguage");
         }
         catch (SettingsServiceException)
         {
            return ProgrammingLanguage.Unknown;
         }
      }

      /// <summary>
      /// The label gets the millisecond or microsecond caption. Any other unit, or a missing
      /// resource string, keeps the designer text.
      /// </summary>
      void SetCyclicInterruptLabelText(TimeUnit timeUnit)
      {
         ResourceManager rm = new ResourceManager(@"Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames",
                                                  BlockLogicResource.Assembly);
         string texts = null;
         if (timeUnit == TimeUnit.MilliSecond)
         {
            texts = rm.GetString(@"CyclicTime");
         }
         else if (timeUnit == TimeUnit.MicroSecond)
         {
            texts = rm.GetString(@"CyclicTimeUs");
         }

         if (!string.IsNullOrEmpty(texts))
         {
            labelCycleTime.Text = texts;
         }
      }

      /// <summary>
      /// This also records the selected OB type that the validation code uses. A type with exactly
      /// one fixed number forces automatic mode and locks all number controls. Otherwise the spin
      /// box is editable only in manual mode.
      /// </summary>
      void NumericUpDownNumberEditable()
      {
         if (null != treeViewOB.SelectedNode)
         {
            IOBTypeInternal obNode = (IOBTypeInternal)treeViewOB.SelectedNode.Tag;
            m_SelectedOBType = obNode;

            if (IsSingleNumber(obNode))
            {
               this.radioButtonAutomatic.Checked = true;
               this.radioButtonAutomatic.Enabled = false;
               this.radioButtonManual.Enabled = false;
               this.numericUpDownNumber.Enabled = false;
            }
            else
            {
               radioButtonManual.Enabled = true;
               radioButtonAutomatic.Enabled = true;

               if (this.radioButtonAutomatic.Checked)
               {
                  // In automatic mode the number follows the first free number of the type and is
                  // not typed by the user.
                  SetNumericUpDownRange(obNode);

                  numericUpDownNumber_Validating(this.numericUpDownNumber, new CancelEventArgs());

                  this.numericUpDownNumber.Enabled = false;
               }
               else
               {
                  this.numericUpDownNumber.Enabled = true;
               }
            }
         }
         else
         {
            if (this.radioButtonAutomatic.Checked)
            {
               this.numericUpDownNumber.Enabled = false;
            }
            else
            {
               this.numericUpDownNumber.Enabled = true;
            }
         }
      }

      /// <summary>
      /// True only for a single range whose minimum equals its maximum, such as {5,5}. Two ranges
      /// {5,5} and {7,7} return false.
      /// </summary>
      static bool IsSingleNumber(IOBTypeInternal obType)
      {
         if (obType.Numbers.Count == 1 && obType.Numbers[0].minimum == obType.Numbers[0].maximum)
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// Ranges are scanned in order, and the first number with no existing OB at that address is
      /// used. For example, ranges {10..12} with OB10 present give 11. If every number is taken,
      /// the value and m_Number stay unchanged.
      /// </summary>
      void SetNumericUpDownRange(IOBType obType)
      {
         int number = -1;
         foreach (MinMax minMax in obType.Numbers)
         {
            for (int actNumber = (int)minMax.minimum; actNumber <= minMax.maximum; actNumber++)
            {
               if (PLC.Lookup.FindBlocksByAddress(BlockClass.OB, actNumber).Count == 0)
               {
                  number = actNumber;
                  break;
               }
            }
            if (number > -1)
            {
               numericUpDownNumber.Value = number;
               m_Number = number;
               break;
            }
         }
      }

      /// <summary>
      /// The parent subscription and the tip provider are released here as well as in Closed, and
      /// the facade is disposed before the designer components.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         m_ParentControl.LanguageChanged -= new EventHandler(ParentControl_LanguageChanged);
         m_ParentControl = null;

         m_TipInfoProvider.Unregister(moreLinkLabel);
         m_TipInfoProvider.Dispose();

         moreLinkLabel.Dispose();
         moreLinkLabel = null;

         treeViewOB.Dispose();

         m_TipInfoProvider = null;

         if (m_CycleTimeTextBoxFacade != null)
         {
            m_CycleTimeTextBoxFacade.Dispose();
         }

         m_CycleTimeTextBoxFacade = null;

         if (disposing && components != null)
         {
            components.Dispose();
         }

         base.Dispose(disposing);
      }

      #endregion

      #region Control Functions

      /// <summary>
      /// Layout, resources and event wiring of the child controls. The resource names given to
      /// ApplyResources must match this class's resources.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         ComponentResourceManager resources = new ComponentResourceManager(typeof(TypeDetailsOB_Plus));
         this.imageList1 = new ImageList(this.components);
         this.labelDescription = new Label();
         this.treeViewOB = new TreeView();
         this.comboBoxLanguage = new ComboBox();
         this.labelOBNumber = new Label();
         this.labelLanguage = new Label();
         this.richTextBoxContent = new TextBox();
         this.moreLinkLabel = new LinkLabel();
         this.labelNumber = new Label();
         this.radioButtonAutomatic = new RadioButton();
         this.radioButtonManual = new RadioButton();
         this.numericUpDownNumber = new NumericUpDown();
         this.labelCycleTime = new Label();
         this.textBoxCycleTime = new TextBox();
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.textBoxCycleTime)).BeginInit();
         this.SuspendLayout();

         Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
         Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
         //
         // imageList1
         //
         this.imageList1.ColorDepth = ColorDepth.Depth24Bit;
         resources.ApplyResources(this.imageList1, "imageList1");
         this.imageList1.TransparentColor = Color.Transparent;
         //
         // labelDescription
         //
         resources.ApplyResources(this.labelDescription, "labelDescription");
         this.labelDescription.Name = "labelDescription";
         //
         // treeViewOB
         //
         this.treeViewOB.VelrariaeHorizontalScroll = true;
         this.treeViewOB.AllowRunTimeDataValidation = false;
         resources.ApplyResources(this.treeViewOB, "treeViewOB");
         this.treeViewOB.DisplayContextMenu = false;
         this.treeViewOB.ImageList = this.imageList1;
         this.treeViewOB.Name = "treeViewOB";
         this.treeViewOB.RootNodeOn = true;
         this.treeViewOB.ShowObjectIcons = true;
         this.treeViewOB.ShowSelectionAlways = true;
         this.treeViewOB.BackColor = ThemeManager.Instance.DefaultTheme.Color.GridBody;
         this.treeViewOB.SelectionChanged += new EventHandler<System.EventArgs>(this.treeViewOB_SelectionChanged);
         this.treeViewOB.MouseDoubleClick += new MouseEventHandler(this.treeViewOB_MouseDoubleClick);
         //
         // comboBoxLanguage
         //
         this.comboBoxLanguage.ComoBoxDropDownListWidth = ComboBoxDropDownListWidth.Standard;
         this.comboBoxLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
         this.comboBoxLanguage.FormattingEnabled = true;
         resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
         this.comboBoxLanguage.ItemHeight = DpiAwarenessHelper.GetScaledValue(12);
         this.comboBoxLanguage.Name = "comboBoxLanguage";
         this.comboBoxLanguage.SeparatorsList = (System.Collections.Generic.List<int>)resources.GetObject("comboBoxLanguage.SeparatorsList");
         this.comboBoxLanguage.SelectionChangeCommitted += new System.EventHandler(this.comboBoxLanguage_SelectionChangeCommitted);
         //
         // labelOBNumber
         //
         resources.ApplyResources(this.labelOBNumber, "labelOBNumber");
         this.labelOBNumber.Name = "labelOBNumber";
         //
         // labelLanguage
         //
         resources.ApplyResources(this.labelLanguage, "labelLanguage");
         this.labelLanguage.Name = "labelLanguage";
         //
         // richTextBoxContent
         //
         resources.ApplyResources(this.richTextBoxContent, "richTextBoxContent");
         this.richTextBoxContent.BorderWidth = new BorderWidth(0, 0, 0, 0);
         this.richTextBoxContent.Multiline = true;
         this.richTextBoxContent.Name = "richTextBoxContent";
         this.richTextBoxContent.WordWrap = true;
         this.richTextBoxContent.ReadOnly = true;
         this.richTextBoxContent.TabStop = false;
         //
         // moreLinkLabel
         //
         resources.ApplyResources(this.moreLinkLabel, "moreLinkLabel");
         this.moreLinkLabel.Name = "moreLinkLabel";
         this.moreLinkLabel.TabStop = true;
         //
         // labelNumber
         //
         resources.ApplyResources(this.labelNumber, "labelNumber");
         this.labelNumber.Name = "labelNumber";
         //
         // radioButtonAutomatic
         //
         this.radioButtonAutomatic.AccessibleRole = AccessibleRole.RadioButton;
         this.radioButtonAutomatic.AreaRectangle = new Rectangle(0, 0, 211, 21);
         resources.ApplyResources(this.radioButtonAutomatic, "radioButtonAutomatic");
         this.radioButtonAutomatic.Name = "radioButtonAutomatic";
         this.radioButtonAutomatic.CheckedChanged += new EventHandler(this.radioButtonAutomatic_CheckedChanged);
         //
         // radioButtonManual
         //
         this.radioButtonManual.AccessibleRole = AccessibleRole.RadioButton;
         this.radioButtonManual.AreaRectangle = new Rectangle(0, 0, 211, 21);
         resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
         this.radioButtonManual.Name = "radioButtonManual";
         //
         // numericUpDownNumber
         //
         this.numericUpDownNumber.AccessibleRole = AccessibleRole.SpinButton;
         this.numericUpDownNumber.DisplayContextMenu = false;
         resources.ApplyResources(this.numericUpDownNumber, "numericUpDownNumber");
         this.numericUpDownNumber.Name = "numericUpDownNumber";
         this.numericUpDownNumber.TextChanged += new EventHandler(this.numericUpDownNumber_TextChanged);
         this.numericUpDownNumber.Enter += new EventHandler(this.numericUpDownNumber_Enter);
         this.numericUpDownNumber.Leave += new EventHandler(this.numericUpDownNumber_Leave);
         this.numericUpDownNumber.Validating += new CancelEventHandler(this.numericUpDownNumber_Validating);

         resources.ApplyResources(this.labelCycleTime, "labelCycleTime");
         this.labelCycleTime.Name = "labelCycleTime";
         this.textBoxCycleTime.AllowDrop = true;
         resources.ApplyResources(this.textBoxCycleTime, "textBoxCycleTime");
         this.textBoxCycleTime.Name = "textBoxCycleTime";
         //
         // TypeDetailsOB_1200
         //
         this.Controls.Add(this.textBoxCycleTime);
         this.Controls.Add(this.labelNumber);
         this.Controls.Add(this.radioButtonAutomatic);
         this.Controls.Add(this.radioButtonManual);
         this.Controls.Add(this.numericUpDownNumber);
         this.Controls.Add(this.moreLinkLabel);
         this.Controls.Add(this.richTextBoxContent);
         this.Controls.Add(this.labelLanguage);
         this.Controls.Add(this.labelOBNumber);
         this.Controls.Add(this.comboBoxLanguage);
         this.Controls.Add(this.treeViewOB);
         this.Controls.Add(this.labelDescription);
         this.Controls.Add(this.labelCycleTime);
         this.Name = "TypeDetailsOB_1200";
         resources.ApplyResources(this, "$this");

         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.textBoxCycleTime)).EndInit();
         this.ResumeLayout(false);
      }

      #endregion  Control Functions

      #region private Variable Area

      /// <summary>
      /// This is set to null in Dispose, so the parent-backed properties must not be used after
      /// disposal.
      /// </summary>
      private IParentControl m_ParentControl;

      /// <summary>
      /// This is set by NumericUpDownNumberEditable and passed to ValidateNumber.
      /// </summary>
      private IOBTypeInternal m_SelectedOBType;
      private readonly ICoreObject m_Target;
      private readonly IList<string> m_FilterSubtypes;
      private readonly StyleInfo m_FolderStyle = new StyleInfo();
      private readonly StyleInfo m_BlockStyle = new StyleInfo();
      /// <summary>
      /// This is the block number passed to the command. It is updated by SetNumericUpDownRange, by
      /// successful validation and by Initialize.
      /// </summary>
      private int m_Number;
      private TextBoxFacade m_CycleTimeTextBoxFacade;
      private readonly PropertyAdapterCycleTimeCreation m_CycleTimeAdapter;
      private ProgrammingLanguage m_LastSelectedLanguage;
      /// <summary>
      /// This holds the name last proposed by this panel, used to tell an untouched name apart from
      /// one the user edited.
      /// </summary>
      private string m_LastProposedName = string.Empty;

      private event AddErrorHandler m_AddErrorHandler;
      private event RemoveErrorHanlder m_RemoveErrorHandler;
      /// <summary>
      /// The language group used for every language lookup and saved with the language setting.
      /// </summary>
      private static string m_StandardGroupName = @"Standard";
      /// <summary>
      /// This is set once in the constructor. When true, MainSafety is removed from the offered
      /// languages.
      /// </summary>
      private readonly bool m_UnitBlock;
      private Label labelDescription;
      private TreeView treeViewOB;
      private System.ComponentModel.IContainer components;
      private ComboBox comboBoxLanguage;
      private ImageList imageList1;
      private Label labelOBNumber;
      private Label labelLanguage;
      private TextBox richTextBoxContent;
      private LinkLabel moreLinkLabel;
      private Label labelNumber;
      private RadioButton radioButtonAutomatic;
      private RadioButton radioButtonManual;
      private NumericUpDown numericUpDownNumber;
      private Label labelCycleTime;
      private TextBox textBoxCycleTime;
      private ITipInfoProvider m_TipInfoProvider = TipInfoProviderFactory.Create();

      #endregion private Variable Area
   }
}
