/*
 * Builds the layout of NewBlockControl from its resources, and m_IsOOPSupported decides the shape.
 * InitializeComponent reads that flag, m_Parent and IsNamespaceAllowed, so the constructor must
 * set them before calling it. When the flag is set, the standard type panel moves onto the first
 * tab page and a second panel with the two class buttons goes onto the second tab page. The
 * details palette and the buttons panel also shift down. When the flag is not set, the standard
 * panel is added directly and both tab pages stay disabled.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("SiemensCode.Style.SpacesInsteadOfTabs", "S1315:Tab characters not allowed in Csharp source code", Justification = "Generated users interface file should not been changed", Scope = "module")]
    partial class NewBlockControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Added to the control and filled with its two pages only when m_IsOOPSupported is true.
        /// </summary>
        private global::Siemens.Automation.UI.Controls.TabControl tabControl;
        private global::Siemens.Automation.UI.Controls.TabPage tabPageStandardBlocks;
        private global::Siemens.Automation.UI.Controls.TabPage tabPageExtendedBlocks;
        private global::Siemens.Welrator.PlcLanguages.BlockLogic.NewBlockPanelName panelName;
        private global::Siemens.Automation.UI.Controls.Panel panelTypeSelector;
        private global::Siemens.Automation.UI.Controls.Panel panelTypeSelectorOop;
        /// <summary>
        /// Holds the title, comment and header text boxes; its collapse event resizes the layout
        /// through paletteDetails_CollapsedChanged.
        /// </summary>
        private global::Siemens.Welrator.PlcLanguages.BlockLogic.NewBlockDetailsPalette paletteDetails;
        private global::Siemens.Automation.UI.Controls.GroupBox groupBoxTypeDetails;
        private global::Siemens.Automation.UI.Controls.GroupBox groupBoxTypeDetailsOop;
        private global::Siemens.Automation.UI.Controls.GroupBox groupBoxTypeSelector;
        private global::Siemens.Automation.UI.Controls.GroupBox groupBoxTypeSelectorOop;
        /// <summary>
        /// The OB, DB, FC and FB buttons sit in groupBoxTypeSelector; their details controls are
        /// attached in OnLoad.
        /// </summary>
        private global::Siemens.Automation.UI.Controls.IconicButton iconicButtonOB;
        private global::Siemens.Automation.UI.Controls.IconicButton iconicButtonDB;
        private global::Siemens.Automation.UI.Controls.IconicButton iconicButtonFC;
        private global::Siemens.Automation.UI.Controls.IconicButton iconicButtonFB;
        /// <summary>
        /// The Class and ClassIDB buttons sit in groupBoxTypeSelectorOop, which is shown on the
        /// extended tab page.
        /// </summary>
        private global::Siemens.Automation.UI.Controls.IconicButton iconicButtonClass;
        private global::Siemens.Automation.UI.Controls.IconicButton iconicButtonClassIDB;
        /// <summary>
        /// Its Create, Cancel and OK buttons are wired to buttonCreate_Click, buttonCancel_Click
        /// and buttonOK_Click.
        /// </summary>
        private global::Siemens.Welrator.PlcLanguages.BlockLogic.NewBlockButtonsPanel panelButtons;

        #region Component Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewBlockControl));
			this.tabControl = new global::Siemens.Automation.UI.Controls.TabControl();
			this.tabPageStandardBlocks = new global::Siemens.Automation.UI.Controls.TabPage();
			this.tabPageExtendedBlocks = new global::Siemens.Automation.UI.Controls.TabPage();
			this.paletteDetails = new global::Siemens.Welrator.PlcLanguages.BlockLogic.NewBlockDetailsPalette(this);
			this.panelName = new global::Siemens.Welrator.PlcLanguages.BlockLogic.NewBlockPanelName(this, this.m_Parent, this.IsNamespaceAllowed());
			this.panelTypeSelector = new global::Siemens.Automation.UI.Controls.Panel();
			this.panelTypeSelectorOop = new global::Siemens.Automation.UI.Controls.Panel();
			this.groupBoxTypeDetails = new global::Siemens.Automation.UI.Controls.GroupBox();
			this.groupBoxTypeDetailsOop = new global::Siemens.Automation.UI.Controls.GroupBox();
			this.groupBoxTypeSelector = new global::Siemens.Automation.UI.Controls.GroupBox();
			this.groupBoxTypeSelectorOop = new global::Siemens.Automation.UI.Controls.GroupBox();
			this.iconicButtonDB = new global::Siemens.Automation.UI.Controls.IconicButton();
			this.iconicButtonFC = new global::Siemens.Automation.UI.Controls.IconicButton();
			this.iconicButtonFB = new global::Siemens.Automation.UI.Controls.IconicButton();
			this.iconicButtonOB = new global::Siemens.Automation.UI.Controls.IconicButton();
			this.iconicButtonClass = new global::Siemens.Automation.UI.Controls.IconicButton();
			this.iconicButtonClassIDB = new global::Siemens.Automation.UI.Controls.IconicButton();
			this.panelButtons = new global::Siemens.Welrator.PlcLanguages.BlockLogic.NewBlockButtonsPanel();
			this.paletteDetails.SuspendLayout();
			this.panelName.SuspendLayout();
			this.panelTypeSelector.SuspendLayout();
			this.groupBoxTypeSelector.SuspendLayout();
			this.panelTypeSelectorOop.SuspendLayout();
			this.groupBoxTypeSelectorOop.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			global::Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
			global::Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
			// 
			// paletteDetails
			// 
			resources.ApplyResources(this.paletteDetails, "paletteDetails");
			this.paletteDetails.CollapsedChanged += new Siemens.Automation.UI.Controls.PaletteOnCollapsedChangedEventHandler(this.paletteDetails_CollapsedChanged);
			if (this.m_IsOOPSupported)
			{
				this.paletteDetails.Location = new System.Drawing.Point(this.paletteDetails.Location.X, this.paletteDetails.Location.Y + 40);
			}
			this.paletteDetails.Name = "paletteDetails";
			// 
			// panelName
			// 
			this.panelName.AllowDrop = true;
			resources.ApplyResources(this.panelName, "panelName");
			this.panelName.Name = "panelName";
			// 
			// panelTypeSelector
			// 
			this.panelTypeSelector.AllowDrop = true;
			resources.ApplyResources(this.panelTypeSelector, "panelTypeSelector");
			if (this.m_IsOOPSupported)
			{
				this.panelTypeSelector.Location = new System.Drawing.Point(this.panelTypeSelector.Location.X, this.panelTypeSelector.Location.Y - 50);
				this.panelTypeSelector.Parent = this.tabPageStandardBlocks;
			}
			this.panelTypeSelector.Controls.Add(this.groupBoxTypeDetails);
			this.panelTypeSelector.Controls.Add(this.groupBoxTypeSelector);
			this.panelTypeSelector.Name = "panelTypeSelector";
			// 
			// panelTypeSelectorOop
			// 
			this.panelTypeSelectorOop.AllowDrop = true;
			resources.ApplyResources(this.panelTypeSelectorOop, "panelTypeSelectorOop");
			this.panelTypeSelectorOop.Controls.Add(this.groupBoxTypeDetailsOop);
			this.panelTypeSelectorOop.Controls.Add(this.groupBoxTypeSelectorOop);
			this.panelTypeSelectorOop.Name = "panelTypeSelectorOop";
			// 
			// groupBoxTypeDetails
			// 
			this.groupBoxTypeDetails.AllowDrop = true;
			resources.ApplyResources(this.groupBoxTypeDetails, "groupBoxTypeDetails");
			this.groupBoxTypeDetails.Name = "groupBoxTypeDetails";
			// 
			// groupBoxTypeDetailsOop
			// 
			this.groupBoxTypeDetailsOop.AllowDrop = true;
			resources.ApplyResources(this.groupBoxTypeDetailsOop, "groupBoxTypeDetailsOop");
			this.groupBoxTypeDetailsOop.Name = "groupBoxTypeDetailsOop";
			// 
			// groupBoxTypeSelector
			// 
			this.groupBoxTypeSelector.AllowDrop = true;
			resources.ApplyResources(this.groupBoxTypeSelector, "groupBoxTypeSelector");
			this.groupBoxTypeSelector.Controls.Add(this.iconicButtonDB);
			this.groupBoxTypeSelector.Controls.Add(this.iconicButtonFC);
			this.groupBoxTypeSelector.Controls.Add(this.iconicButtonFB);
			this.groupBoxTypeSelector.Controls.Add(this.iconicButtonOB);
			this.groupBoxTypeSelector.Name = "groupBoxTypeSelector";
			// 
			// groupBoxTypeSelectorOop
			// 
			this.groupBoxTypeSelectorOop.AllowDrop = true;
			resources.ApplyResources(this.groupBoxTypeSelectorOop, "groupBoxTypeSelectorOop");
			this.groupBoxTypeSelectorOop.Controls.Add(this.iconicButtonClass);
			this.groupBoxTypeSelectorOop.Controls.Add(this.iconicButtonClassIDB);
			this.groupBoxTypeSelectorOop.Name = "groupBoxTypeSelectorOop";
			// 
			// iconicButtonDB
			// 
			resources.ApplyResources(this.iconicButtonDB, "iconicButtonDB");
			this.iconicButtonDB.Name = "iconicButtonDB";
			// 
			// iconicButtonFC
			// 
			resources.ApplyResources(this.iconicButtonFC, "iconicButtonFC");
			this.iconicButtonFC.Name = "iconicButtonFC";
			// 
			// iconicButtonFB
			// 
			resources.ApplyResources(this.iconicButtonFB, "iconicButtonFB");
			this.iconicButtonFB.Name = "iconicButtonFB";
			// 
			// iconicButtonOB
			// 
			resources.ApplyResources(this.iconicButtonOB, "iconicButtonOB");
			this.iconicButtonOB.Name = "iconicButtonOB";
			// 
			// iconicButtonClass
			// 
			resources.ApplyResources(this.iconicButtonClass, "iconicButtonClass");
			this.iconicButtonClass.Name = "iconicButtonClass";
			// 
			// iconicButtonClassIDB
			// 
			resources.ApplyResources(this.iconicButtonClassIDB, "iconicButtonClassIDB");
			this.iconicButtonClassIDB.Name = "iconicButtonClassIDB";
			// 
			// panelButtons
			// 
			this.panelButtons.AllowDrop = true;
			resources.ApplyResources(this.panelButtons, "panelButtons");
			if (this.m_IsOOPSupported)
			{
				this.panelButtons.Location = new System.Drawing.Point(this.panelButtons.Location.X, this.panelButtons.Location.Y + 50);
			}
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.ButtonCreate.Click += new System.EventHandler(this.buttonCreate_Click);
			this.panelButtons.ButtonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			this.panelButtons.ButtonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// tabControl & tabPageStandardBlocks & tabPageExtendedBlocks
			// 
			if (m_IsOOPSupported)
			{
				resources.ApplyResources(this.tabControl, "tabControl");
				this.tabControl.Name = "tabControl";
				this.tabPageStandardBlocks.Enabled = true;
				this.tabPageExtendedBlocks.Enabled = true;
				this.tabControl.TabPages.Add(this.tabPageStandardBlocks);
				this.tabControl.TabPages.Add(this.tabPageExtendedBlocks);
				this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
				// 
				// tabPageStandardBlocks
				// 
				resources.ApplyResources(this.tabPageStandardBlocks, "tabPageStandardBlocks");
				this.tabPageStandardBlocks.Name = "tabPageStandardBlocks";
				this.tabPageStandardBlocks.Controls.Add(this.panelTypeSelector);
				// 
				// tabPageExtendedBlocks
				// 
				resources.ApplyResources(this.tabPageExtendedBlocks, "tabPageExtendedBlocks");
				this.tabPageExtendedBlocks.Name = "tabPageExtendedBlocks";
				this.tabPageExtendedBlocks.Controls.Add(this.panelTypeSelectorOop);
			}
			else
			{
				this.tabPageStandardBlocks.Enabled = false;
				this.tabPageExtendedBlocks.Enabled = false;
			}
            // 
            // Form
            // 
            resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelName);
			if (this.m_IsOOPSupported)
			{
				this.Controls.Add(this.tabControl);
			}
			else
			{
				this.Controls.Add(this.panelTypeSelector);
			}
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.paletteDetails);
			// NewBlockControl
			// 
			this.DoubleBuffered = true;
			this.Name = "NewBlockControl";
			this.paletteDetails.ResumeLayout(false);
			this.panelName.ResumeLayout(false);
			this.panelTypeSelector.ResumeLayout(false);
			this.groupBoxTypeSelector.ResumeLayout(false);
			this.panelTypeSelectorOop.ResumeLayout(false);
			this.groupBoxTypeSelectorOop.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}

#pragma warning restore 1591
