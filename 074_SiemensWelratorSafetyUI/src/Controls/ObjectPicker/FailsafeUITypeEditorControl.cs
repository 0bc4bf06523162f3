using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Safety.UI.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.UI.Dpi;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using Panel = Siemens.Automation.UI.Controls.Panel;
using Button = Siemens.Automation.UI.Controls.Button;
using CheckBox = Siemens.Automation.UI.Controls.CheckBox;

namespace Siemens.Welrator.Safety.UI.Controls.ObjectPicker
{
	/// <summary>
	/// A user interface for selecting safety program objects.
	/// </summary>
	internal class FailsafeUITypeEditorControl : UserControl, IFailsafeUITypeEditorControl, IDisposable
	{
		#region Private fields

		/// <summary>
		/// Information about the current working context of one FEngineRoot
		/// </summary>
		private readonly IWorkingContext m_WorkingContext;

		/// <summary>
		/// List containing the safety program objects to show in tree.
		/// </summary>
		private readonly List<ICoreObject> m_FilteredList;

		/// <summary>
		/// Represents the current Selected Object in the CompilerIFInterface.
		/// </summary>
		private readonly object m_CurrentSelectedObject;

		/// <summary>
		/// Object that invoked the <see cref="FailsafeTypeEditor">FailsafeTypeEditor</see>, typically a <see cref="Safety"/> object.
		/// </summary>
		private readonly ICoreObject m_ControllerTarget;

		/// <summary>
		/// The <see cref="FailsafeTypeEditor">FailsafeTypeEditor</see> instance that hosts this control.
		/// </summary>
		private readonly FailsafeTypeEditor m_FailsafeTypeEditor;

		/// <summary>
		/// Indicates whether or not to include None node.
		/// </summary>
		private readonly bool m_IncludeNoneNode;

		/// <summary>
		/// Service for persisting user settings.
		/// </summary>
		private ISettingsService m_SettingsService;

		/// <summary>
		/// Service for persisting user settings.
		/// </summary>
		private ISettingsService SettingsService
		{
			get
			{
				// Loaded lazily on first use and cached; if the load gives something other than
				// ISettingsService this stays null and every access retries the load.
				if (m_SettingsService == null)
				{
					m_SettingsService = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService", true) as ISettingsService;
				}
				return m_SettingsService;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FailsafeUITypeEditorControl"/> class.
		/// </summary>
		/// <param name="workingContext">Information about the current working context of one FEngineRoot.</param>
		/// <param name="filteredObjectList">List concerning the directories that should be available.</param>
		/// <param name="currentSelectedObject">Represents the current Selected Object in the CompilerIFInterface.</param>
		/// <param name="controllerTarget">The object that invoked the <see cref="FailsafeTypeEditor">FailsafeTypeEditor</see>, typically a <see cref="Safety"/> object.</param>
		/// <param name="failsafeTypeEditor">The <see cref="FailsafeTypeEditor">FailsafeTypeEditor</see> instance.</param>
		/// <param name="includeNoneNode">Indicates whether or not to include None node.</param>
		public FailsafeUITypeEditorControl(IWorkingContext workingContext, List<ICoreObject> filteredObjectList, object currentSelectedObject, ICoreObject controllerTarget, FailsafeTypeEditor failsafeTypeEditor, bool includeNoneNode)
		{
			this.m_WorkingContext = workingContext;
			this.m_FilteredList = filteredObjectList;
			this.m_CurrentSelectedObject = currentSelectedObject;
			this.m_ControllerTarget = controllerTarget;
			this.m_FailsafeTypeEditor = failsafeTypeEditor;
			this.m_IncludeNoneNode = includeNoneNode;
            // None until OK or Cancel closes the editor, so closing by other means leaves the
            // result None.
            this.m_DialogResult = DialogResult.None;

			this.InitializeComponent();
		}

		#endregion

		#region IFailsafeUITypeEditorControl Member

		/// <summary>
		/// Gets the selected tree node object.
		/// </summary>
		/// <value>The selected tree node object.</value>
		ICoreObject IFailsafeUITypeEditorControl.SelectedObject
		{
			get
			{
				// Only a single selection counts; with zero or several selected items, or a
				// folder, the result is null.
				if (this.m_TreeView.LocalSelectionProvider != null && this.m_TreeView.LocalSelectionProvider.SelectionCount == 1)
				{
					foreach (object currentSelection in this.m_TreeView.LocalSelectionProvider.GetSelectedComponents())
					{
						if (currentSelection is ObjectPickerTreeViewObject && !((ObjectPickerTreeViewObject)currentSelection).WrappedNode.IsFolder)
						{
							return ((ObjectPickerTreeViewObject)currentSelection).WrappedNode.CoreObject;
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is block selected.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is block selected; otherwise, <c>false</c>.
		/// </value>
		bool IFailsafeUITypeEditorControl.IsBlockSelected
		{
			get
			{
				// Same rule as SelectedObject: true only for exactly one selected non-folder node.
				if (this.m_TreeView.LocalSelectionProvider != null && this.m_TreeView.LocalSelectionProvider.SelectionCount == 1)
				{
					foreach (object currentSelection in this.m_TreeView.LocalSelectionProvider.GetSelectedComponents())
					{
						if (currentSelection is ObjectPickerTreeViewObject && !((ObjectPickerTreeViewObject)currentSelection).WrappedNode.IsFolder)
						{
							return true;
						}
					}
				}

				return false;
			}
		}

        /// <summary>
        /// The DialogResult as presented to the surrounding dialog.
        /// </summary>
        DialogResult IFailsafeUITypeEditorControl.DialogResult { get { return this.m_DialogResult; } }
        private DialogResult m_DialogResult;

		/// <summary>
 		/// Closes the UI Editor and sets the dialog result to OK.
		/// </summary>
		void IFailsafeUITypeEditorControl.CloseEditor()
		{
            // The result is set before closing so the host reads OK once the editor has closed.
            this.m_DialogResult = DialogResult.OK;
			this.m_FailsafeTypeEditor.CloseEditor();
		}

		#endregion

		/// <summary>
		/// Called when this instance is disposed.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					// event subscription
					this.m_CheckBoxShowAllFolders.CheckStateChanged -= this.CheckStateChanged;
					this.SizeChanged -= this.SizeHasChanged;

					// store properties
					this.ShowEmptyFolderFlag = this.m_CheckBoxShowAllFolders.Checked;
					// Both values are read from the live controls before those controls are
					// disposed below; moving these lines after the disposal would read from
					// disposed objects.
					this.SplitterPosition = this.m_Splitter.SplitPosition;

					// release components
					this.m_DetailsView.Dispose();
					this.m_Splitter.SplitterLabelWindowName -= SplitterLabelWindowNameChanged;
					this.m_Splitter.Dispose();
					this.m_TreeView.Dispose();
					this.m_PanelAcknowledgeArea.Dispose();
					this.m_PanelContentArea.Dispose();

					this.m_ButtonCancel.Click -= this.ButtonCancelClicked;
					this.m_ButtonCancel.Dispose();
					this.m_ButtonOk.Click -= this.ButtonOkayClicked;
					this.m_ButtonOk.Dispose();

					// The current selection is disposed only when it is a collection; single core
					// objects and blocks passed in are left to their owner.
					if (this.m_CurrentSelectedObject is ICoreObjectCollection)
					{
						((ICoreObjectCollection)this.m_CurrentSelectedObject).Dispose();
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#region User Interface

		/// <summary>
		/// User Interface: Treeview.
		/// </summary>
		private FailsafeObjectPickerTreeControl m_TreeView;

		/// <summary>
		/// User Interface: Details Treeview.
		/// </summary>
		private FailsafeObjectPickerDetailsControl m_DetailsView;

		/// <summary>
		/// User Interface: Splitter between topic area and detail view.
		/// </summary>
		private SpeedySplitter m_Splitter;

		/// <summary>
		/// User Interface: Panel containing the topic area.
		/// </summary>
		private Panel m_PanelContentArea;

		/// <summary>
		/// User Interface: Panel containing the acknowledge buttons.
		/// </summary>
		private Panel m_PanelAcknowledgeArea;

		/// <summary>
		/// User Interface: Button to cancel the editor.
		/// </summary>
		private Button m_ButtonCancel;

		/// <summary>
		/// User Interface: Button to confirm the editor.
		/// </summary>
		private Button m_ButtonOk;

		/// <summary>
		/// User Interface: CheckBox to show all empty Failsafe Program, Failsafe Folder and Function Blocks Folder in ObjectPicker.
		/// </summary>
		private CheckBox m_CheckBoxShowAllFolders;

		#endregion

		#region Initialization

		/// <summary>
		/// Initializes the components.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.InitializeCancelButton();
			this.InitializeOkButton();
			this.InitializeShowAllFoldersCheckbox();
			this.InitializeAcknowledgeAreaPanel();
			this.InitializeTreeView();
			this.InitializeDetailsView();
			this.InitializeSplitter();
			this.InitializeContentAreaPanel();

			// 
			// FailsafeUITypeEditorControl
			// 
			this.AccessibleName = "FEngine.UI.ObjectPicker";
			this.Controls.Add(this.m_PanelContentArea);
			this.Controls.Add(this.m_PanelAcknowledgeArea);
			this.Name = "FEngine.UI.ObjectPicker";
			this.Size = new System.Drawing.Size(480, 240);
			DpiAwarenessHelper.ApplyAutoScaleMode(this);
			DpiAwarenessHelper.ApplyAutoScaleDimension(this);
			this.ResumeLayout(false);

			this.BackColor = this.Theme.Color.TabBorder;
			this.SizeChanged += this.SizeHasChanged;
		}

		/// <summary>
		/// Initializes the tree view.
		/// </summary>
		private void InitializeTreeView()
		{
			// The tree must be built before the details view, because the details view subscribes
			// to the tree's LocalSelectionProvider in its constructor.
			this.m_TreeView = new FailsafeObjectPickerTreeControl(this.m_WorkingContext, this.m_FilteredList, 
				this.m_ControllerTarget, this.GetCurrentSelection(), this.ShowEmptyFolderFlag, this.m_IncludeNoneNode, this);

			this.m_TreeView.AccessibleName = "FEngine.UI.ObjectPickerTreeView";
			this.m_TreeView.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
			this.m_TreeView.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_TreeView.Location = new System.Drawing.Point(0, 0);
			this.m_TreeView.Name = "m_treeView";
			this.m_TreeView.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.m_TreeView.Size = new System.Drawing.Size(480, 220);
			this.m_TreeView.TabIndex = 3;
		}

		/// <summary>
		/// Initializes the splitter.
		/// </summary>
		private void InitializeSplitter()
		{
			this.m_Splitter = new SpeedySplitter();

			this.m_Splitter.AccessibleName = "FEngine.UI.ObjectPickerSplitter";
			this.m_Splitter.Location = new System.Drawing.Point(this.SplitterPosition, 0);
			this.m_Splitter.MaximumPosition = 480;
			this.m_Splitter.MinExtra = 18;
			this.m_Splitter.MinimumPosition = 18;
			this.m_Splitter.MinSize = 18;
			this.m_Splitter.Name = "m_splitter";
			this.m_Splitter.Size = new System.Drawing.Size(8, 240);
			this.m_Splitter.TabIndex = 4;
			this.m_Splitter.Text = "Splitter";
			this.m_Splitter.TabStop = false;

			this.m_Splitter.SplitterLabelWindowName += SplitterLabelWindowNameChanged;
		}

		/// <summary>
		/// Initializes the details view.
		/// </summary>
		private void InitializeDetailsView()
		{
			// Depends on m_TreeView already existing; InitializeComponent calls InitializeTreeView
			// first for this reason.
			this.m_DetailsView = new FailsafeObjectPickerDetailsControl(this.m_WorkingContext, this.m_TreeView.LocalSelectionProvider);

			this.m_DetailsView.AccessibleName = "FEngine.UI.ObjectPickerDetailsView";
			this.m_DetailsView.BackColor = Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme().Color.PVBG;
			this.m_DetailsView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_DetailsView.Location = new System.Drawing.Point(180, 0);
			this.m_DetailsView.Size = new System.Drawing.Size(480, 240);
			this.m_DetailsView.Name = "m_detailsView";
			this.m_DetailsView.TabIndex = 2;
		}

		/// <summary>
		/// Initializes the CheckBox that show or hide all empty Failsafe Program, Failsafe Folder and Function Blocks Folder in ObjectPicker.
		/// </summary>
		private void InitializeShowAllFoldersCheckbox()
		{
			this.m_CheckBoxShowAllFolders = new CheckBox();
			this.m_CheckBoxShowAllFolders.Location = new System.Drawing.Point(13, 5);
			this.m_CheckBoxShowAllFolders.Size = new System.Drawing.Size(200, 20);
			this.m_CheckBoxShowAllFolders.Name = "m_CheckBoxShowAllFolders";
			this.m_CheckBoxShowAllFolders.MultiLanguageText = new MultiLanguageString("HeadingShowAllFolders", typeof(FailsafeUITypeEditorControl));
			this.m_CheckBoxShowAllFolders.Checked = this.ShowEmptyFolderFlag;
			this.m_CheckBoxShowAllFolders.CheckStateChanged += this.CheckStateChanged;
		}

		/// <summary>
		/// Initializes the acknowledge button.
		/// </summary>
		private void InitializeOkButton()
		{
			this.m_ButtonOk = new Button();

			this.m_ButtonOk.Location = new System.Drawing.Point(424, 4);
			this.m_ButtonOk.IconDisabled = CreateButtonBitmap(new System.Drawing.Icon(Resources.Global.ICO_ButtonOK, 16, 16));
			this.m_ButtonOk.IconDown = CreateButtonBitmap(new System.Drawing.Icon(Resources.Global.ICO_ButtonOK, 16, 16));
			this.m_ButtonOk.IconNormal = CreateButtonBitmap(new System.Drawing.Icon(Resources.Global.ICO_ButtonOK, 16, 16));
			this.m_ButtonOk.IconOver = CreateButtonBitmap(new System.Drawing.Icon(Resources.Global.ICO_ButtonOK, 16, 16));
			this.m_ButtonOk.Name = "m_buttonOk";
			this.m_ButtonOk.Size = new System.Drawing.Size(20, 20);
			this.m_ButtonOk.ShowIcon = ShowIcon.OnlyIcon;

			this.m_ButtonOk.Click += this.ButtonOkayClicked;
		}

		/// <summary>
		/// Initializes the cancel button.
		/// </summary>
		private void InitializeCancelButton()
		{
			this.m_ButtonCancel = new Button();

			this.m_ButtonCancel.Location = new System.Drawing.Point(450, 4);
			this.m_ButtonCancel.IconDisabled = CreateButtonBitmap(new System.Drawing.Icon(Resources.Global.ICO_ButtonCancel, 16, 16));
			this.m_ButtonCancel.IconDown = CreateButtonBitmap(new System.Drawing.Icon(Resources.Global.ICO_ButtonCancel, 16, 16));
			this.m_ButtonCancel.IconNormal = CreateButtonBitmap(new System.Drawing.Icon(Resources.Global.ICO_ButtonCancel, 16, 16));
			this.m_ButtonCancel.IconOver = CreateButtonBitmap(new System.Drawing.Icon(Resources.Global.ICO_ButtonCancel, 16, 16));
			this.m_ButtonCancel.Name = "m_buttonCancel";
			this.m_ButtonCancel.Size = new System.Drawing.Size(20, 20);
			this.m_ButtonCancel.ShowIcon = ShowIcon.OnlyIcon;

			this.m_ButtonCancel.Click += this.ButtonCancelClicked;
		}

		/// <summary>
		/// Creates a button bitmap from the given icon and releases the intermediate icons.
		/// </summary>
		/// <param name="sizedIcon">The icon to convert; it is disposed by this method.</param>
		/// <returns>The bitmap for the button.</returns>
		private static System.Drawing.Bitmap CreateButtonBitmap(System.Drawing.Icon sizedIcon)
		{
			using (sizedIcon)
			using (var scaledIcon = DpiAwarenessHelper.GetIconFromImageResource(sizedIcon))
			{
				return scaledIcon.ToBitmap();
			}
		}

		/// <summary>
		/// Initializes the acknowledge area panel.
		/// </summary>
		private void InitializeAcknowledgeAreaPanel()
		{
			this.m_PanelAcknowledgeArea = new Panel();

			this.m_PanelAcknowledgeArea.AccessibleName = "FEngine.UI.ObjectPicker.ContentArea";
			this.m_PanelAcknowledgeArea.BackColor = Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme().Color.TBButtonFrameInactive;
			this.m_PanelAcknowledgeArea.Controls.Add(this.m_ButtonOk);
			this.m_PanelAcknowledgeArea.Controls.Add(this.m_ButtonCancel);
			this.m_PanelAcknowledgeArea.Controls.Add(this.m_CheckBoxShowAllFolders);
			this.m_PanelAcknowledgeArea.Location = new System.Drawing.Point(0, 210);
			this.m_PanelAcknowledgeArea.Size = new System.Drawing.Size(480, 30);
		}

		/// <summary>
		/// Initializes the content area panel.
		/// </summary>
		private void InitializeContentAreaPanel()
		{
			this.m_PanelContentArea = new Panel();

			this.m_PanelContentArea.AccessibleName = "FEngine.UI.ObjectPicker.ContentArea";

			// Controls are added fill, splitter, then left-docked tree; WinForms docks in reverse
			// add order, so the tree is laid out first and the details view fills the rest.
			this.m_PanelContentArea.Controls.Add(this.m_DetailsView);
			this.m_PanelContentArea.Controls.Add(this.m_Splitter);
			this.m_PanelContentArea.Controls.Add(this.m_TreeView);
			this.m_PanelContentArea.Location = new System.Drawing.Point(0, 0);
			this.m_PanelContentArea.Size = new System.Drawing.Size(480, 209);
		}

		#endregion

		#region Action Handlers

		/// <summary>
		/// Triggers a refresh of the displayed object frame when the user clicks the CheckBoxShowAllFolders.
		/// </summary>
		/// <param name="sender">The sender of this event</param>
		/// <param name="e">Arguments characterizing the event</param>
		private void CheckStateChanged(object sender, EventArgs e)
		{
			this.m_TreeView.RefreshData(this.m_CheckBoxShowAllFolders.Checked);
		}

		/// <summary>
		/// Triggers the closing of FailsafeUITypeEditor when the Cancel Button is clicked.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">Arguments characterizing the event.</param>
		private void ButtonCancelClicked(object sender, EventArgs e)
		{
            // Set before CloseEditor so the surrounding dialog sees Cancel rather than the initial
            // None.
            this.m_DialogResult = DialogResult.Cancel;
			this.m_FailsafeTypeEditor.CloseEditor();
		}

		/// <summary>
		/// Triggers the closing of FailsafeUITypeEditor when the Ok Button is clicked.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">Arguments characterizing the event.</param>
		private void ButtonOkayClicked(object sender, EventArgs e)
		{
			// OK is ignored while a folder or nothing is selected, so the editor stays open and
			// the result stays None.
			if (((IFailsafeUITypeEditorControl)this).IsBlockSelected)
			{
                this.m_DialogResult = DialogResult.OK;
				this.m_FailsafeTypeEditor.CloseEditor();
			}
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Converts the current selection from user interface into a core object.
		/// </summary>
		/// <returns>The core object for the current selection.</returns>
		private ICoreObject GetCurrentSelection()
		{
			// ICoreObject is tested first, so an object that is both a core object and a block is
			// used directly.
			if (m_CurrentSelectedObject is ICoreObject)
			{
				return (ICoreObject)this.m_CurrentSelectedObject;
			}
			else if (m_CurrentSelectedObject is IBlock)
			{
				return ((IBlock)this.m_CurrentSelectedObject).CoreObject;
			}
			else if (m_CurrentSelectedObject is ICoreObjectCollection && ((ICoreObjectCollection)this.m_CurrentSelectedObject).Count != 0)
			{
				return ((ICoreObjectCollection)this.m_CurrentSelectedObject)[0];
			}
            return null;
        }

		/// <summary>
		/// Indicates that the form windows state has changed.
		/// </summary>
		/// <param name="sender">The sender of the size changed event.</param>
		/// <param name="args">The arguments characterizing the size change.</param>
		private void SizeHasChanged(object sender, EventArgs args)
		{
			// Every resize puts the splitter back to the stored position, discarding any drag made
			// since the setting was last saved.
			this.m_Splitter.NormalPosition = this.SplitterPosition;
		}

		/// <summary>
		/// Triggers the change of the splitter window name when a splitter operation is finished.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">Arguments characterizing the event.</param>
		private void SplitterLabelWindowNameChanged(object sender, SpeedySplitterLabelNameEventArgs e)
		{
			// Any other label position leaves LabelName as the splitter provided it.
			switch(e.LabelPosition)
			{
				case SplitterLabelWindowPosition.Left :
					e.LabelName = new MultiLanguageString("HeadingCollapsedSplitter", typeof(FailsafeUITypeEditorControl)).ToString();
					break;
				case SplitterLabelWindowPosition.Right :
					e.LabelName = new MultiLanguageString("HeadingExpandSplitter", typeof(FailsafeUITypeEditorControl)).ToString();
					break;
			}
		}

		#endregion

		#region Properties persisted

		private bool ShowEmptyFolderFlag
		{
			get
			{
				const string PROPERTYNAME = "FailsafeSettings/UserInterface/ObjectPicker/ShowEmptyFolder";

				// A missing service or a missing setting both yield true, so empty folders are
				// shown unless the user stored false.
				return this.SettingsService == null || !this.SettingsService.SettingExists(PROPERTYNAME) ||
					this.SettingsService.GetValue<bool>(PROPERTYNAME);
			}
			set
			{
				const string PROPERTYNAME = "FailsafeSettings/UserInterface/ObjectPicker/ShowEmptyFolder";

				// Only an existing setting is written; if the key was never registered, the
				// checkbox state is not persisted and the next open falls back to true.
				if (this.SettingsService != null && this.SettingsService.SettingExists(PROPERTYNAME))
				{
					this.SettingsService.SetValue(PROPERTYNAME, value);
				}
			}
		}

		private int SplitterPosition
		{
			get
			{
				const string PROPERTYNAME = "FailsafeSettings/UserInterface/ObjectPicker/SplitterPosition";

				// Without the service or the setting the splitter starts at 250, which lies inside
				// the 18 to 480 range set in InitializeSplitter.
				if (this.SettingsService != null && this.SettingsService.SettingExists(PROPERTYNAME))
				{
					return this.SettingsService.GetValue<int>(PROPERTYNAME);
				}
				return 250;
			}
			set
			{
				const string PROPERTYNAME = "FailsafeSettings/UserInterface/ObjectPicker/SplitterPosition";

				// As with ShowEmptyFolderFlag, the position is saved only when the setting already
				// exists.
				if (this.SettingsService != null && this.SettingsService.SettingExists(PROPERTYNAME))
				{
					this.SettingsService.SetValue(PROPERTYNAME, value);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// User interface part of the details view in the object picker.
	/// </summary>
	internal class FailsafeObjectPickerDetailsControl : UserControl
	{
		#region Fields
		/// <summary>
		/// Information about the current working context of one FEngineRoot
		/// </summary>
		private readonly IWorkingContext m_WorkingContext;

		/// <summary>
		/// Domain grid instance.
		/// </summary>
		private Siemens.Automation.DomainServices.DomainGrid.DomainGrid m_DomainGrid;

		/// <summary>
		/// Context for domain grid.
		/// </summary>
		private IDomainGridContext m_ObjectPickerDetailsViewContext;

		/// <summary>
		/// The ILocalSelectionProvider interface.
		/// </summary>
		private readonly ILocalSelectionProvider m_LocalSelectionProvider;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the FailsafeObjectPickerDetailsControl class.
		/// </summary>
		/// <param name="workingContext">Information about the current working context of one FEngineRoot.</param>
		/// <param name="localSelectionProvider">A <see cref="ILocalSelectionProvider">ILocalSelectionProvider</see> instance.</param>
		public FailsafeObjectPickerDetailsControl(IWorkingContext workingContext, ILocalSelectionProvider localSelectionProvider)
		{
			this.m_WorkingContext = workingContext;
			this.m_LocalSelectionProvider = localSelectionProvider;
			this.m_LocalSelectionProvider.SelectionChanged += this.SelectionChanged;

			this.InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					// event subscription
					if (this.m_LocalSelectionProvider != null)
					{
						// Unsubscribed so the tree's provider, which outlives this control only if
						// disposed later, does not keep it alive or call into a disposed grid.
						this.m_LocalSelectionProvider.SelectionChanged -= this.SelectionChanged;
					}

					// release domain grid
					if (this.m_DomainGrid != null)
					{
						// DisposeGrid runs before Dispose so the grid's own resources are released
						// while the control still exists.
						this.m_DomainGrid.DisposeGrid();
						this.m_DomainGrid.Dispose();
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Initializes the components.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
			// Instantiate domain grid.
			this.m_DomainGrid = new Siemens.Automation.DomainServices.DomainGrid.DomainGrid();
			string metaPath = System.IO.Path.Combine(PlatformEnvironment.MetaDirectory, @"DomainGrid\Welrator-Safety-UI-ObjectPicker-DetailsView.xml");
			if (!this.m_DomainGrid.ConfigureGrid(metaPath))
			{
				throw new InvalidOperationException(String.Format("The xml meta file [DomainGrid\\Welrator-Safety-UI-ObjectPicker-DetailsView.xml] is missing."));
			}
			this.m_DomainGrid.SetWorkingContext(m_WorkingContext);
			this.m_ObjectPickerDetailsViewContext = new Welrator.Safety.UI.DomainGrid.DomainGridContextBase(m_WorkingContext, this.GetSelectedObject());
			this.m_DomainGrid.SetContextObject(this.m_ObjectPickerDetailsViewContext);
			this.m_DomainGrid.CreateGrid(null);
			Control uiControl = this.m_DomainGrid.GetBaseControl();
			uiControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(uiControl);
			this.m_DomainGrid.DoOperation();
			//Hide column for none item.
			if (this.m_ObjectPickerDetailsViewContext.TreeViewSelection != null && ((ObjectPickerTreeViewObject)this.m_ObjectPickerDetailsViewContext.TreeViewSelection).WrappedNode.IsNoneRepresent)
			{
				this.m_DomainGrid.HideColumn("Number");
			}

			// 
			// FailsafeObjectPickerDetailsControl
			// 
			uiControl.Name = "ObjectPickerDetailsView";
			this.Name = "FailsafeObjectPickerDetailsControl";

			DpiAwarenessHelper.ApplyAutoScaleMode(this);
			DpiAwarenessHelper.ApplyAutoScaleDimension(this);
			this.ResumeLayout(false);
        }

		#endregion

		#region Action Handlers

		/// <summary>
		/// Triggers an update of the DomainGrid when the selection state has changed.
		/// </summary>
		/// <param name="sender">The object calling this method.</param>
		/// <param name="e">Parameters identifying the selection event.</param>
		private void SelectionChanged(object sender, EventArgs e)
		{
			// The sender is expected to be the selection provider; another sender would give null
			// here and throw on SelectionCount.
			ILocalSelectionProvider selectionProvider = sender as ILocalSelectionProvider;
			// Details update only for a single selection; selecting several items or none leaves
			// the grid showing the previous object.
			if (selectionProvider.SelectionCount == 1)
			{
				foreach (object currentSelection in selectionProvider.GetSelectedComponents())
				{
					ObjectPickerTreeViewObject selectedTreeNode = currentSelection as ObjectPickerTreeViewObject;
					if (selectedTreeNode != null)
					{
						// The None entry has no number, so that column is hidden; it is shown
						// again only when it was hidden, and the name column is then re-fitted.
						if (selectedTreeNode.WrappedNode.IsNoneRepresent)
						{
							this.m_DomainGrid.HideColumn("Number");
						}
						else if(!this.m_DomainGrid.IsColumnVisible("Number"))
						{
							this.m_DomainGrid.ShowColumn("Number");
							this.m_DomainGrid.InvokeGridAction("OptimizeNameColumn");
						}
						// The context must receive the new node before RefreshData, because the
						// grid reads its data from this context.
						this.m_ObjectPickerDetailsViewContext.TreeViewSelection = selectedTreeNode;
						this.m_DomainGrid.RefreshData("Siemens.Welrator.Safety.UI.Controls.ObjectPicker.ObjectPickerDetailsViewObjectFactory");
					}
				}
			}
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Gets the underlying object which is not a FolderNode or null value.
		/// </summary>
		/// <returns>The selected object.</returns>
		private IDomainGridObject GetSelectedObject()
		{
			if (this.m_LocalSelectionProvider != null && this.m_LocalSelectionProvider.SelectionCount == 1)
			{
				foreach (object currentlySelectedObject in this.m_LocalSelectionProvider.GetSelectedComponents())
				{
					// Unlike SelectedObject on the editor control, folders are not excluded here;
					// any grid object, folder included, is returned.
					if (currentlySelectedObject is IDomainGridObject)
					{
						return (IDomainGridObject)currentlySelectedObject;
					}
				}
			}

			return null;
		}

		#endregion
	}
}
