/*
 * Drives the dialog for a runtime group whose caller is an FC, FB or OB block, picking or naming
 * the caller and checking it against the main safety block. Two caller-name combo boxes share one
 * spot and list the same items: the editable one is for typing a new name, the drop-down-list one
 * is for a block that already exists. Selection handlers swap which one is visible and sync the
 * selected index between them. Type changes rebuild both lists through FillCallerName, and
 * validation runs after each change. GetCommandArguments hands the chosen block and type on to the
 * creator command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.MetadataFramework;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Hwdb.ObjectFramework.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Hwdb.Proxies.Nodes;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BusinessLogic;
using Siemens.Welrator.Safety.Core.Managed.Global;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.UI.Common;
using Siemens.Welrator.Safety.UI.Common.Replace;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UIControllerInterface;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using TypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// View for a runtime group. Implements special functionality for Cyclic interrupt.
	/// </summary>
	internal class RuntimegroupView : RuntimegroupBaseView, IRuntimegroupView
	{
		#region Data
		private ComboBox m_CallerNameCombo_Edit;
		private ComboBox m_CallerNameCombo_NotEdit;
		/// <summary>
		/// Filled on first use by ObBlockRanges and kept for the life of the view.
		/// </summary>
		private List<BlockRange> m_ObRanges;
		/// <summary>
		/// Starting caller type; InitializeBlViews may replace it with the stored user setting
		/// before InitializeGuiViews applies it to the type combo.
		/// </summary>
		TypeSystem.BlockClass m_DefaultCallerType = TypeSystem.BlockClass.OB;
		#endregion

		private RuntimegroupView()
		{
		}

		private IEnumerable<BlockRange> ObBlockRanges
		{
			get
			{
				// The OB ranges are fetched only once per view; later changes to the controller
				// target are not picked up.
				if (null == this.m_ObRanges)
					this.m_ObRanges = RuntimegroupLogic.GetObBlockRanges(ControllerTarget);
				return m_ObRanges;
			}
		}

		/// <summary>
		/// Trimmed so surrounding spaces never count toward validation or lookups; yields null when
		/// the combo text is null.
		/// </summary>
		private string CallerName => this.m_CallerNameCombo_Edit.Text?.Trim();

		protected override bool ExistsSelectedCaller => RtgViewController.ExistsSelectedItemWithIBlock(this.m_CallerNameCombo_Edit);

		protected override IEnumerable<BlockRange> CallerNumberRanges
		{
			get
			{
				// FC and FB callers draw numbers from the F-program's user ranges; every other
				// type, including the OB fallback, uses the cached OB ranges.
				if (BlockTypeInterrupt == TypeSystem.BlockClass.FC)
					return FCpu.FProgramSettings.BlockRanges.UserFunctions;
				if (BlockTypeInterrupt == TypeSystem.BlockClass.FB)
					return FCpu.FProgramSettings.BlockRanges.UserFunctionBlocks;
				return ObBlockRanges;
			}
		}

		#region IRuntimegroupView Members

		bool IRuntimegroupView.ValidateChildren()
		{
			// Runs the checks in a fixed order with instant error display and stops at the first
			// failure, so only the first problem is shown.
			if (!ValidateRuntimegroupName(true) ||
				!ValidateCallerName(true) ||
				!ValidateCallerNumber(true) ||
				!ValidateMainSafetyName(true) ||
				!ValidateMainSafetyIdbName(true) ||
				!ValidateIdbNumber(true) ||
				!ValidateMainSafetyNumber(true))
				return false;
			return true;
		}

		/// <summary>
		/// Determines the arguments used to call the RuntimegroupViewCreatorService-Command 
		/// </summary>
		/// <returns>The name-object-collection of command parameters.</returns>
		public NameObjectCollection GetCommandArguments()
		{
			// Collects the base command arguments, then adds the caller block and its type.
			var args = NewRtgCommandArguments();

			var cBlockInterrupt = IBlockInterrupt;
			// When neither combo yields a block, the trimmed caller name is looked up among the
			// project's standard blocks of the selected type. If no block has that name, null is
			// passed on as the interrupt block.
			if (null == cBlockInterrupt)	// Find block in project if FOM could not provide one
			{
				var existingBlocks = RuntimegroupLogic.BlocksFinder.FindStandardBlocksByType(FCpu, BlockTypeInterrupt);
				if (existingBlocks.ContainsKey(CallerName))
					cBlockInterrupt = existingBlocks[CallerName].ExtractEncapsulatedBlock<IBlock>();
			}

			args.Add("IBlockInterrupt", cBlockInterrupt);
			args.Add("BlockTypeInterrupt", BlockTypeInterrupt);

			return args;
		}

		#endregion

		#region Partial methods

		#region InitializeComponentViews

		protected override void InitializeComponentViews()
		{
			base.InitializeComponentViews();

			this.m_CallerGroup.MultiLanguageText = new MultiLanguageString("CallingBlock", typeof(RuntimegroupView));

			// Auswahlfeld für Callernamen im Editier-Modus (ist versteckt, wenn der Caller bereits existiert)
			this.m_CallerNameCombo_Edit = new ComboBox { DisplayContextMenu = true };
			// Both caller combos sit at the same location with the same size, name and tab index,
			// so only their visibility decides which one the user sees.
			m_CallerNameCombo_Edit.Location = new Point(106, 43);
			m_CallerNameCombo_Edit.Name = "m_CallerNameCombo";
			m_CallerNameCombo_Edit.AccessibleName = "m_Acc_CallerNameCombo";
			m_CallerNameCombo_Edit.ShowPromptText = false;
			m_CallerNameCombo_Edit.ShowUnitText = false;
			m_CallerNameCombo_Edit.Size = new Size(192, 18);
			m_CallerNameCombo_Edit.TabStop = true;
			m_CallerNameCombo_Edit.MaxLength = 256;
			// DropDown lets the user type a new block name.
			m_CallerNameCombo_Edit.DropDownStyle = ComboBoxStyle.DropDown;
			m_CallerGroup.Controls.Add(this.m_CallerNameCombo_Edit);

			// Auswahlfeld für Callernamen im Vorhanden-Modus (ist versteckt, wenn der Caller noch nicht exestiert)
			this.m_CallerNameCombo_NotEdit = new ComboBox { DisplayContextMenu = true };
			m_CallerNameCombo_NotEdit.Location = new Point(106, 43);
			m_CallerNameCombo_NotEdit.Name = "m_CallerNameCombo";
			m_CallerNameCombo_NotEdit.AccessibleName = "m_Acc_CallerNameCombo";
			m_CallerNameCombo_NotEdit.ShowPromptText = false;
			m_CallerNameCombo_NotEdit.ShowUnitText = false;
			m_CallerNameCombo_NotEdit.Size = new Size(192, 18);
			m_CallerNameCombo_NotEdit.TabStop = true;
			m_CallerNameCombo_NotEdit.MaxLength = 256;
			// DropDownList only allows choosing from the listed blocks, so an existing caller
			// cannot be renamed here.
			m_CallerNameCombo_NotEdit.DropDownStyle = ComboBoxStyle.DropDownList;
			m_CallerGroup.Controls.Add(this.m_CallerNameCombo_NotEdit);

			m_CallerTypeLabel.MultiLanguageText = new MultiLanguageString("Type", typeof(RuntimegroupView));

			m_CallerTypeCombo.MaxDropDownItems = 3;
			// Images are added in the same FC, FB, OB order as the items below, so AddImageToItem
			// can pair item i with image i.
			this.m_CallerTypeCombo.ImageList.Images.Add(TypeSystem.BlockClass.FC.ToString(), Resources.Global.ICO_FC.ToBitmap());
			this.m_CallerTypeCombo.ImageList.Images.Add(TypeSystem.BlockClass.FB.ToString(), Resources.Global.ICO_FB.ToBitmap());
			this.m_CallerTypeCombo.ImageList.Images.Add(TypeSystem.BlockClass.OB.ToString(), Resources.Global.ICO_OB.ToBitmap());

			this.m_CallerTypeCombo.Items.Add(new ComboBoxItem<TypeSystem.BlockClass>(TypeSystem.BlockClass.FC, new MultiLanguageString("FC", typeof(RuntimegroupBaseView))));
			this.m_CallerTypeCombo.Items.Add(new ComboBoxItem<TypeSystem.BlockClass>(TypeSystem.BlockClass.FB, new MultiLanguageString("FB", typeof(RuntimegroupBaseView))));
			this.m_CallerTypeCombo.Items.Add(new ComboBoxItem<TypeSystem.BlockClass>(TypeSystem.BlockClass.OB, new MultiLanguageString("OB", typeof(RuntimegroupBaseView))));

			this.m_CallerTypeCombo.AddImageToItem(0, 0);
			this.m_CallerTypeCombo.AddImageToItem(1, 1);
			this.m_CallerTypeCombo.AddImageToItem(2, 2);

			// TabIndex
			this.m_CallerNameCombo_Edit.TabIndex = 1;
			// Sharing tab index 1 with the edit combo is harmless because only one of the two is
			// visible at a time.
			this.m_CallerNameCombo_NotEdit.TabIndex = 1;
			this.m_CallerTypeCombo.TabIndex = 2;
			this.m_CallerNumberNumeric.TabIndex = 3;
			this.m_CallerManualRadioButton.TabIndex = 4;
			this.m_CallerAutomaticRadioButton.TabIndex = 5;

			this.m_MsNameCombo_Edit.TabIndex = 6;
			this.m_MsNameCombo_NotEdit.TabIndex = 6;
			this.m_MsTypeControl.TabIndex = 7;
			this.m_MsNumberNumeric.TabIndex = 8;
			this.m_MainSafetyManualRadioButton.TabIndex = 9;
			this.m_MainSafetyAutomaticRadioButton.TabIndex = 10;

			this.m_CallerGroup.Size = new Size(312, CallerGroupSize);

			this.m_MsGroup.Size = new Size(312, CallerGroupSize);

			// The description header sits 6 pixels below the bottom of the caller group; each
			// later label is placed from the position of the one above it.
			this.m_DescriptionHeaderLabel.Location = new Point(12, this.m_CallerGroup.Location.Y  + CallerGroupSize + 6);
			this.m_DescriptionLabel.Location = new Point(12, this.m_DescriptionHeaderLabel.Location.Y + this.m_DescriptionHeaderLabel.Height + 6);
			this.m_DescriptionLabel.SetMultiLanguageText(new MultiLanguageString("LongDescription", typeof(RuntimegroupView)));

			this.m_LabelIdbDescription.Location = new Point(this.m_DescriptionLabel.Location.X,
				this.m_DescriptionLabel.Location.Y + this.m_DescriptionLabel.Height);

			// Resumes and applies the layout of both groups now that all controls and sizes are
			// set.
			this.m_CallerGroup.ResumeLayout(false);
			this.m_CallerGroup.PerformLayout();

			this.m_MsGroup.ResumeLayout(false);
			this.m_MsGroup.PerformLayout();

			Name = GetType().Name;
			Size = new Size(790, 660);
			ResumeLayout(false);
		}

		#endregion

		#region InitializeToolTipViews

		protected override void InitializeToolTipViews()
		{
			base.InitializeToolTipViews();

			this.TipProvider.Register(this.m_CallerNameCombo_Edit, "DefineCallerName");
			this.TipProvider.Register(this.m_CallerNameCombo_NotEdit, "DefineCallerName");
			// Only the type combo also gets an online-help link.
			this.TipProvider.Register(this.m_CallerTypeCombo, "DefineCallerBlockType", Constant.OnlineHelp.FobSubtype);
		}
		#endregion

		#region InitializeBlViews

		protected override void InitializeBlViews()
		{
			base.InitializeBlViews();

			// The stored type is read only if the setting already exists. The parse is given OB as
			// its fallback value.
			if (SettingsService.SettingExists("FailsafeSettings/UserInterface/RuntimegroupView/CyclicInterrupt/Type"))
			{
				var str = SettingsService.GetValue<string>("FailsafeSettings/UserInterface/RuntimegroupView/CyclicInterrupt/Type");
				this.m_DefaultCallerType = RtgViewController.BlockTypeParse(str, TypeSystem.BlockClass.OB);
			}
		}
		#endregion

		#region InitCallerName

		/// <summary>
		/// Called without a type, so GetInitialCallerName passes the enum's default value as the
		/// current type.
		/// </summary>
		protected override void InitCallerName() => NewCallerName = GetInitialCallerName();
		#endregion

		#region InitializeGuiViews

		protected override void InitializeGuiViews()
		{
			base.InitializeGuiViews();

			// Einstellung an Controls weitergeben.
			this.m_CallerTypeCombo.SelectedIndex = RtgViewController.GetCallerItemIndex(this.m_DefaultCallerType);
			this.m_CallerGc.Image = RtgViewController.BlockTypeToBitamp(this.BlockTypeInterrupt);
			FillCallerName();
			// Auswahlfeld in den richtigen Zustand setzen
			var existsCaller = !string.IsNullOrEmpty(NewCallerName);
			this.m_CallerNameCombo_Edit.Visible = existsCaller;
			this.m_CallerNameCombo_NotEdit.Visible = !existsCaller;

			ComboBoxItem<IBlock> firstItem = null;
			if (m_CallerNameCombo_Edit.Items.Count > 0)
			{
				firstItem = this.m_CallerNameCombo_Edit.Items[0] as ComboBoxItem<IBlock>;
			}
			// If the first list entry is a real block, its block number becomes the caller number
			// and free-number calculation is skipped.
			if (firstItem != null && firstItem.Object != null)
			{
				this.NumberInterrupt = this.FailsafeObjectFactory.Create<IStandardBlock>(firstItem.Object.CoreObject).BlockNumber;
				return;
			}

			// OB callers with no existing block keep the current number; FC and FB callers get a
			// freshly calculated free number.
			if (m_DefaultCallerType != TypeSystem.BlockClass.OB)
				this.NumberInterrupt = this.CalculateFreeCallerNumber();
		}
		#endregion

		#region InitializeEventingViews

		protected override void InitializeEventingViews()
		{
			// Only the editable combo reacts to focus and typing; the list-only combo reacts to
			// selection alone.
			base.InitializeEventingViews();

			this.m_CallerNameCombo_Edit.Enter += this.OnCallerNameEnter;
			this.m_CallerNameCombo_Edit.Leave += this.OnCallerNameLeave;
			this.m_CallerNameCombo_Edit.GotFocus += this.OnCallerNameFocused;
			this.m_CallerNameCombo_Edit.SelectedIndexChanged += OnCallerNameEditSelectedIndexChanged;
			this.m_CallerNameCombo_Edit.TextChanged += this.OnCallerNameTextChanged;

			this.m_CallerNameCombo_NotEdit.SelectedIndexChanged += OnCallerNameNotEditSelectedIndexChanged;
		}
		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers are removed before each combo is disposed, and each block is guarded
				// because the combos exist only after InitializeComponentViews ran.
				if (this.m_CallerNameCombo_Edit != null)
				{
					m_CallerNameCombo_Edit.Enter -= OnCallerNameEnter;
					m_CallerNameCombo_Edit.Leave -= OnCallerNameLeave;
					m_CallerNameCombo_Edit.GotFocus -= OnCallerNameFocused;
					m_CallerNameCombo_Edit.SelectedIndexChanged -= OnCallerNameEditSelectedIndexChanged;
					m_CallerNameCombo_Edit.TextChanged -= OnCallerNameTextChanged;
					this.m_CallerNameCombo_Edit.Dispose();
				}

				if (this.m_CallerNameCombo_NotEdit != null)
				{
					this.m_CallerNameCombo_NotEdit.SelectedIndexChanged -= OnCallerNameNotEditSelectedIndexChanged;
					this.m_CallerNameCombo_NotEdit.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#endregion

		#region Abstracted UI-Access

		/// <summary>
		/// Get Name of Interrupt Routine. This methode is abstracted because it can be 
		/// either given by a textbox or by a combobox. (operation-mode) 
		/// </summary>
		protected override string NameInterrupt => RtgViewController.GetTextFromCombobox(this.m_CallerNameCombo_Edit);

		/// <summary>
		/// Reads from whichever combo is visible, so the result follows the current mode rather
		/// than the last edited control.
		/// </summary>
		protected virtual IBlock IBlockInterrupt =>
			this.m_CallerNameCombo_Edit.Visible ? RtgViewController.GetBlockFromCombobox(this.m_CallerNameCombo_Edit) : RtgViewController.GetBlockFromCombobox(this.m_CallerNameCombo_NotEdit);

		/// <summary>
		/// Runs when the caller type changes. It clears old name errors, updates the type image,
		/// computes an initial name for the new type, rebuilds both lists and then validates
		/// without instant display.
		/// </summary>
		protected override void CallerTypeSelectedIndexChanged()
		{
			this.TipProvider.HideHardAndSoftErrorIndication(m_CallerNameCombo_Edit);
			m_CallerNameCombo_Edit.Refresh();
			m_CallerGc.Image = RtgViewController.BlockTypeToBitamp(BlockTypeInterrupt);
			NewCallerName = GetInitialCallerName(this.BlockTypeInterrupt);
			FillCallerName();
			ValidateCallerName(false);
		}

		protected override TypeSystem.BlockClass BlockTypeInterrupt
		{
			get
			{
				var selectedItem = m_CallerTypeCombo.SelectedItem as ComboBoxItem<TypeSystem.BlockClass>;
				// With nothing selected, OB is assumed; the same fallback appears in
				// CallerNumberRanges.
				return selectedItem != null ? selectedItem.Object : TypeSystem.BlockClass.OB;
			}
		}

		#endregion

		#region FindFreeNumber

		/// <summary>
		/// Each free-number search passes the other block's type and number, so the caller and main
		/// safety numbers are chosen not to collide.
		/// </summary>
		protected override int CalculateFreeCallerNumber() => RuntimegroupLogic.CalculateFreeBlockNumberClassic(FCpu, BlockTypeInterrupt, CallerNumberRanges, BlockTypeMainSafety, NumberMainSafety);

		protected override int CalculateFreeMainSafetyNumber() => RuntimegroupLogic.CalculateFreeBlockNumberClassic(FCpu, BlockTypeMainSafety, MainSafetyNumberRanges, BlockTypeInterrupt, NumberInterrupt);

		#endregion

		protected override string GetHelpLinkIdTextResourceId => "MsgOnlineHelpMore";

		#region Eventhandling

		private void OnCallerNameEnter(object sender, EventArgs e) => this.TipProvider.HideHardErrorIndication(m_CallerNameCombo_Edit);

		private void OnCallerNameFocused(object sender, EventArgs e)
		{
			// Copies typed text into NewCallerName before validating, so the check sees what is in
			// the control.
			UpdateNewCallerNameInControl();
			ValidateCallerName(true);
		}

		private void OnCallerNameLeave(object sender, EventArgs e)
		{
			UpdateNewCallerNameInControl();
			// A valid name is written back trimmed, e.g. "  MyFB " becomes "MyFB".
			if (ValidateCallerName(false))
				this.m_CallerNameCombo_Edit.Text = CallerName;
		}

		private void OnCallerNameTextChanged(object sender, EventArgs e)
		{
			UpdateNewCallerNameInControl();
			ValidateMainSafetyName(false);
			ValidateCallerName(false);
		}

		private void OnCallerNameEditSelectedIndexChanged(object sender, EventArgs e)
		{
			// Programmatic index changes on the hidden combo, such as the sync done by the other
			// handler, are ignored here.
			if (!m_CallerNameCombo_Edit.Visible)
				return;	// Allow no reactions if combobox is not visible

			if (ExistsSelectedCaller)
			{
				// Picking an existing block locks the number to that block's number and forces
				// automatic numbering. It then switches to the list-only combo at the same index,
				// which works because FillCallerName gives both combos identical lists.
				var selectedItem = this.m_CallerNameCombo_Edit.SelectedItem as ComboBoxItem<IBlock>;
				if (selectedItem != null && selectedItem.Object != null)
				{
					var blockIF = this.FailsafeObjectFactory.Create<IStandardBlock>(selectedItem.Object.CoreObject);
					SetCallerNumberEnabledState(false);
					this.NumberInterrupt = blockIF.BlockNumber;
					this.NewCallerName = selectedItem.Caption.ToString();
					this.m_CallerNameCombo_NotEdit.SelectedIndex = this.m_CallerNameCombo_Edit.SelectedIndex;
					this.m_CallerNameCombo_Edit.Visible = false;
					this.m_CallerNameCombo_NotEdit.Visible = true;
					this.m_CallerNameCombo_NotEdit.Focus();
				}
			}
			else
			{
				// A typed name that matches no listed block reopens number entry and proposes a
				// free number.
				SetCallerNumberEnabledState(true);
				this.NumberInterrupt = CalculateFreeCallerNumber();
				this.NewCallerName = CallerName;
			}
			ValidateCallerName(false);
			ValidateCallerNumber(false);
		}

		private void OnCallerNameNotEditSelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_CallerNameCombo_NotEdit.Visible)
				return;	// Allow no reactions if combobox is not visible

			// An item without a block is the placeholder for a new name. Choosing it switches back
			// to the editable combo at the same index and proposes a free number.
			var selectedItem = this.m_CallerNameCombo_NotEdit.SelectedItem as ComboBoxItem<IBlock>;
			if (selectedItem != null && selectedItem.Object != null)
			{
				var blockIF = this.FailsafeObjectFactory.Create<IStandardBlock>(selectedItem.Object.CoreObject);
				SetCallerNumberEnabledState(false);
				this.NumberInterrupt = blockIF.BlockNumber;
				this.NewCallerName = selectedItem.Caption.ToString();
			}
			else
			{
				SetCallerNumberEnabledState(true);
				this.NumberInterrupt = CalculateFreeCallerNumber();
				NewCallerName = CallerName;
				this.m_CallerNameCombo_Edit.SelectedIndex = this.m_CallerNameCombo_NotEdit.SelectedIndex;
				this.m_CallerNameCombo_NotEdit.Visible = false;
				this.m_CallerNameCombo_Edit.Visible = true;
				this.m_CallerNameCombo_Edit.Focus();
			}
			// Focus always ends on the type combo, after any focus moved to the editable combo
			// above.
			this.m_CallerTypeCombo.Focus();

			ValidateCallerName(false);
			ValidateCallerNumber(false);
		}

		private void UpdateNewCallerNameInControl()
		{
			// Only the editable combo holds typed text; while the list-only combo is shown,
			// NewCallerName is kept as set by selection.
			if (m_CallerNameCombo_Edit.Visible)
				NewCallerName = CallerName;
		}

		private void SetCallerNumberEnabledState(bool enable)
		{
			this.m_CallerAutomaticRadioButton.Enabled = enable;
			this.m_CallerManualRadioButton.Enabled = enable;
			// Disabling also checks the automatic option, so an existing block's fixed number is
			// never treated as manual input.
			if (!enable)
				this.m_CallerAutomaticRadioButton.Checked = true;
		}
		#endregion

		#region GetInitialNames

		/// <summary>
		/// Combines the current number, a freshly calculated free number, whether this is the first
		/// runtime group or the first-group caller is invalid, and the default and current types
		/// into a starting name.
		/// </summary>
		string GetInitialCallerName(TypeSystem.BlockClass curType = default(TypeSystem.BlockClass))
			=> RuntimegroupLogic.GetInitialCallerNameClassic(
				FCpu,
				NumberInterrupt, 
				CalculateFreeCallerNumber(),
				IsForFirstRtg || !IsCallerForFirtsRtgValid, 
				m_DefaultCallerType, 
				curType);

		private string NextFreeBlockName()
		{
			// Generates names of the form "Block_" plus a number for FC and FB callers only; OB
			// callers get an empty string.
			if (BlockTypeInterrupt == TypeSystem.BlockClass.FB || BlockTypeInterrupt == TypeSystem.BlockClass.FC)
			{
				var freeRanges = CallerNumberRanges;
				var lowerBound = freeRanges.First().LowerBound;
				// Example: for a first range of 0 to 10, the search starts at 1. If "Block_1"
				// exists and "Block_2" does not, "Block_2" is returned.
				if (lowerBound == 0)
					lowerBound = 1; // FC/FB0 is not allowed
				// Only the first range is searched and its upper bound is excluded; each step
				// queries all blocks in the program folder, including subfolders.
				for (var i = lowerBound; i < freeRanges.First().UpperBound; ++i)
				{
					var Query = from blockIf in ((IProgrammableDevice)FCpu).ProgamBlockFolder.BlocksDeep
								where blockIf.Name.Equals("Block_" + i)
								select blockIf;
					if (!Query.Any())
						return "Block_" + i;
				}
			}
			// An empty result leaves NewCallerName empty, which later shows the list-only combo.
			return "";
		}

		/// <summary>
		/// Die vorhandenen Bausteine in der entsprechenden ComboBox einfügen
		/// </summary>
		private void FillCallerName()
		{
			// Both lists are rebuilt from scratch, so previous selections are lost and reset to
			// index 0 below.
			m_CallerNameCombo_Edit.Items.Clear();
			m_CallerNameCombo_NotEdit.Items.Clear();

			ComboBoxItem<IBlock> oneItem = null;
			var items = new List<ComboBoxItem<IBlock>>();

			if (string.IsNullOrEmpty(NewCallerName))
				NewCallerName = NextFreeBlockName();

			// This placeholder carries a new name with no block behind it. It is replaced if an
			// existing block has the same name.
			if (!string.IsNullOrEmpty(NewCallerName))
				oneItem = new ComboBoxItem<IBlock>(null, NewCallerName);

			var existingBlocks = RuntimegroupLogic.BlocksFinder.FindStandardBlocksByType(FCpu, BlockTypeInterrupt);
			if (existingBlocks != null)
			{
				foreach (var block in existingBlocks.Values)
				{
					var iblock = block.ExtractEncapsulatedBlock<IBlock>();
					var name = RtgViewController.GetBlockName(iblock);
					var multilanguageName = RtgViewController.BlockToExtendedName(GenericBrowser, iblock);
					// Example: with NewCallerName "Block_3" and existing blocks Block_1 and
					// Block_3, the list is Block_3 (real block) then Block_1. With no match, it is
					// the "Block_3" placeholder followed by all existing blocks.
					if (name == NewCallerName)
					{
						oneItem = new ComboBoxItem<IBlock>(iblock, multilanguageName);
					}
					else
					{
						items.Add(new ComboBoxItem<IBlock>(iblock, multilanguageName));
					}
				}
			}

			// The matching or new entry always goes first, so index 0 is the proposed caller.
			if (oneItem != null)
			{
				this.m_CallerNameCombo_Edit.Items.Add(oneItem);
				// The same item objects are added to both combos in the same order, so an index
				// chosen in one means the same item in the other.
				this.m_CallerNameCombo_NotEdit.Items.Add(oneItem);
			}
			foreach (var item in items)
			{
				this.m_CallerNameCombo_Edit.Items.Add(item);
				this.m_CallerNameCombo_NotEdit.Items.Add(item);
			}
			if (m_CallerNameCombo_Edit.Items.Count > 0)
			{
				this.m_CallerNameCombo_Edit.SelectedIndex = 0;
				this.m_CallerNameCombo_NotEdit.SelectedIndex = 0;
			}
		}

		#endregion

		#region Validation

		#region Caller name validation

		/// <summary>
		/// Überprüft ob der übergebene NameString auf alle Fälle gültig ist.
		/// D.h. führt POSTALLEN Validierungstests durch.
		/// </summary>
		protected override bool ValidateCallerName(bool instantRollout)
		{
			// Checks run from cheap to expensive: basic form, project-wide uniqueness, then
			// difference from the main safety name.
			var tryedName = CallerName;

			if (!PreValidateCallerName(tryedName, instantRollout))
				return false;

			if (!IsBlockNameUnique(tryedName, instantRollout))
				return false;

			// The comparison uses the main safety combo text as it stands, without trimming. A
			// clash is shown on both combos.
			if (tryedName == this.m_MsNameCombo_Edit.Text)
			{
				IndicateError(this.m_CallerNameCombo_Edit, CreateRolloutInfo("CallerNameMustDifferFromMainSafetyName"), instantRollout);
				IndicateError(this.m_MsNameCombo_Edit, CreateRolloutInfo("MainSafetyNameMustDifferFromCallerName"), instantRollout);
				return false;
			}

			// Reached only when every check passed, so any previous hard or soft indication is
			// cleared.
			this.TipProvider.HideHardAndSoftErrorIndication(m_CallerNameCombo_Edit);
			return true;
		}

		private bool IsBlockNameUnique(string tryedName, bool instantRollout)
		{
			// A collision is reported only when all three lookups fail: unique for the default
			// type, unique for the selected type, and no standard block of the selected type
			// already has this name. An existing block of the selected type therefore passes.
			if (!RuntimegroupLogic.BlocksFinder.IsBlockNameUnique(FCpu, tryedName, default(TypeSystem.BlockClass), TRefBehaviour.IgnoreDatabaseAssignments) &&
				!RuntimegroupLogic.BlocksFinder.IsBlockNameUnique(FCpu, tryedName, BlockTypeInterrupt, TRefBehaviour.IgnoreDatabaseAssignments) &&
				!RuntimegroupLogic.BlocksFinder.FindStandardBlocksByType(FCpu, BlockTypeInterrupt).ContainsKey(tryedName))
			{
				IndicateError(this.m_CallerNameCombo_Edit, CreateRolloutInfo("CallerNameMustBeUnique"), instantRollout);
				return false;
			}
			return true;
		}

		private bool PreValidateCallerName(string tryedName, bool instantRollout)
		{
			// Leerer String?
			if (string.IsNullOrEmpty(tryedName))
			{
				IndicateError(m_CallerNameCombo_Edit, CreateRolloutInfo("CallerNameIsEmpty"), instantRollout);
				return false;
			}

			// Endloser Aufruf vermeiden (klappt in der Praxis nicht!)
			if (tryedName.Contains("\""))
			{
				IndicateError(m_CallerNameCombo_Edit, CreateRolloutInfo("CallerNameContainsForbiddenSigns"), instantRollout);
				return false;
			}

			// Länge?
			if (tryedName.Length > 125)
			{
				IndicateError(m_CallerNameCombo_Edit, CreateRolloutInfo("CallerNameIsTooLong"), instantRollout);
				return false;
			}

			// Checks auf unzulässige Zeichen
			MultiLanguageString message;
			// The library check supplies its own error message, which is shown as is.
			if (Siemens.Automation.Basics.DataBinding.Utilities.ContainsInvalidChars(tryedName, out message))
			{
				IndicateError(this.m_CallerNameCombo_Edit, message, instantRollout);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Callername specific handling of IndicateError if id is given
		/// </summary>
		/// <param name="id">Id which define the error type</param>
		/// <param name="instantRollout">If true, indication is to be displayed instantly</param>
		protected override void IndicateErrorSpecifical(string id, bool instantRollout)
		{
			// Only this one id is handled; any other id is ignored without an indication.
			if (id.Equals(@"MainsafetyNameEqualCallerName"))
			{
				IndicateError(this.m_CallerNameCombo_Edit, CreateRolloutInfo("MainSafetyNameMustDifferFromCallerName"), instantRollout);
				return;
			}
		}
		#endregion

		#region Caller number validation
		/// <summary>
		/// Validates the Callernumber if there are local collisions.
		/// </summary>
		protected override bool ValidateCallerNumberLocalCollision(bool instantRollout)
		{
			// A collision needs both the same block type and the same number: FB 5 with FB 5
			// collides, FC 5 with FB 5 does not.
			var collision = BlockTypeInterrupt == BlockTypeMainSafety &&
							NumberInterrupt == NumberMainSafety;
			if (collision)
				IndicateError(this.m_CallerNumberNumeric, CreateRolloutInfo("MsgBlockNumberIsUsedByAnotherBlock"), instantRollout);
			return !collision;
		}
		#endregion

		#endregion

		#region UserSettings

		protected override void SaveUserSettingsViews()
		{
			// The type is saved only if the setting already exists, so this method never creates
			// it.
			if (SettingsService.SettingExists("FailsafeSettings/UserInterface/RuntimegroupView/CyclicInterrupt/Type"))
				SettingsService.SetValue<string>("FailsafeSettings/UserInterface/RuntimegroupView/CyclicInterrupt/Type", this.BlockTypeInterrupt.ToString());
		}
		#endregion
	}
}
