using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Lang.Blocks.DOL.Namespaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.Internal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Dialog for wizard that creates a new UDT.
	/// </summary>
	internal sealed class NewUserDataType : DialogWindow
	{
		#region Member

		private bool m_PaletteCollapsed = true;
		private readonly IContainer components = null;
		private NewUserDataTypeControl udtCntrl;
		private string m_UdtName = String.Empty;
		private string m_UdtNamespace = String.Empty;
		private string m_Title = String.Empty;
		private string m_Comment = String.Empty;
		private string m_NvtName = String.Empty;
		private string m_BaseType = String.Empty;
		private string m_DocumentName = String.Empty;
		private readonly VELVOTROInfo m_PLC;
		private readonly ICoreObject m_Parent;
		private readonly ISwUnit m_Unit;
        private readonly IIconService m_IconService;
		private bool m_CheckBoxFailSafeChecked = false;
		private bool m_CheckBoxAddAndOpenChecked = false;
		private INameConstraintFactory m_NameConstraintFactory;
		private IUniquenessValidator m_UniquenessValidator;
		private ISemanticTree m_SemanticTree;

		#region settings
		private const string SettingPathLanguage = "BlockLogic/Language/";

		// Fail-safe checkbox for create DT is selected.
		private const string SettingIsFailSafe = "Simatic-PlcLanguages-NewUserDataTypeDialogIsFailSafe";

		// The palette of the dialog is collapsed.
		private const string SettingIsCollapsed = "Simatic-PlcLanguages-NewUserDataTypeDialogCollapsed";

		// Add and open checkbox is selected for create new DT.
		private const string SettingOpenAfterCreate = "Simatic-PlcLanguages-NewUserDataTypeDialogOpenAfterCreate";

		// Save Selection of Radio Button (TIAP Approval Issue)
		private const string SettingLastButtonSelected = "Simatic-PlcLanguages-NewUserDataTypeDialogLastButtonSelected";

		#endregion settings

		/// <summary>
		/// Last Selected Button for NAmed Value Types
		/// </summary>
		public int LastSelectedButton = 0;
		#endregion Member

		#region Properties

		/// <summary>
		/// Name of the UDT.
		/// </summary>
		public string UdtName
		{
			get { return m_UdtName; }
			set { m_UdtName = value; }
		}

		/// <summary>
		/// Name of the named value type.
		/// </summary>
		public string NvtName
		{
			get { return m_NvtName; }
			set { m_NvtName = value; }
		}

		/// <summary>
		/// Base type of the named value type.
		/// </summary>
		public string BaseType
		{
			get { return m_BaseType; }
			set { m_BaseType = value; }
		}

		/// <summary>
		/// Name of the document.
		/// </summary>
		public string DocumentName
		{
			get { return m_DocumentName; }
			set { m_DocumentName = value; }
		}

		/// <summary>
		/// Namespace of the UDT.
		/// </summary>
		public string UdtNamespace
		{
			get { return m_UdtNamespace; }
			set { m_UdtNamespace = value; }
		}

		/// <summary>
		/// Title of the UDT.
		/// </summary>
		public string UdtTitle
		{
			get { return m_Title; }
			set { m_Title = value; }
		}

		/// <summary>
		/// Comment of the UDT.
		/// </summary>
		public string UdtComment
		{
			get { return m_Comment; }
			set { m_Comment = value; }
		}

		/// <summary>
		/// Fail-safe checkbox is checked.
		/// </summary>
		public bool CheckBoxFailSafeChecked
		{
			get { return m_CheckBoxFailSafeChecked; }
			set { m_CheckBoxFailSafeChecked = value; }
		}

		/// <summary>
		/// Add and open checkbox is checked.
		/// </summary>
		public bool CheckBoxAddAndOpenChecked
		{
			get { return m_CheckBoxAddAndOpenChecked; }
			set { m_CheckBoxAddAndOpenChecked = value; }
		}

		/// <summary>
		/// The palette is collapsed.
		/// </summary>
		public bool PaletteCollapsed
		{
			get { return m_PaletteCollapsed; }
			set { m_PaletteCollapsed = value; }
		}

		/// <summary>
		/// Icon service of the PLC.
		/// </summary>
		public IIconService IconService
		{
			get { return m_IconService; }
		}

		/// <summary>
		/// A software unit other than the default unit is used.
		/// </summary>
		public bool IsSwUnitSupported { get; }

		/// <summary>
		/// Safety is supported (no unit or a safety capable unit).
		/// </summary>
		public bool IsSafetySupported { get; }

		/// <summary>
		/// Published checkbox for the UDT is checked.
		/// </summary>
		public bool CheckBoxPublishedChecked { get; set; }

		/// <summary>
		/// Published checkbox for the named value type is checked.
		/// </summary>
		public bool CheckBoxNvtPublishedChecked { get; set; }

		#endregion Properties

		#region Ctor

		/// <summary>
		/// Initializes a new instance of the NewUserDataType class.
		/// </summary>
		/// <param name="uniqName"></param>
		/// <param name="plc"></param>
		/// <param name="parent"></param>
		internal NewUserDataType(
			string uniqName,
			VELVOTROInfo plc,
			ICoreObject parent)
		{
			// With an empty name or no PLC the constructor returns before InitializeComponent,
			// leaving the dialog without controls and m_PLC null, so later calls on m_PLC would
			// throw.
			if (string.IsNullOrEmpty(uniqName))
				return;

			if (plc == null)
				return;

			// m_Parent may stay null; the lazy getters and GetDefaultName dereference it, so they
			// need a parent.
			if (parent != null)
				m_Parent = parent;

			InitializeComponent();

			MultiLanguageText = new MultiLanguageString("AddNewUDTResX",
														"Siemens.Simatic.Lang.BlockLogic",
														"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService");
			m_PLC = plc;

			// And now the Service, only this Services are available during the contstructor was called
			m_IconService = plc.Services.Get<IIconService>();

			// Get uinit
			this.m_Unit = plc.UnitManager?.GetContainingUnit(this.m_Parent);

			// Set help flags.
			// We are not Bulk (default)
			// SwUnit is over rideable (no block is selected)
			this.IsSwUnitSupported = m_Unit != null && !m_Unit.IsDefaultUnit;

			// We are not failsafe (default)
			// SwUnit is safety capable OR no Unit here (STEP7)
            this.IsSafetySupported = m_Unit == null || m_Unit.IsSafetyHost();

			// Load selected settings
			GetDialogSettings();

			// Load the namseof themoslut the user want create
			LoadEntityNames(uniqName);

			udtCntrl = new NewUserDataTypeControl(this);
			udtCntrl.ApplyAutoScaleDimension();
			udtCntrl.ApplyAutoScaleMode();
			udtCntrl.AllowDrop = true;
			udtCntrl.AutoScrollMinSize = new Size(0, 0);
			udtCntrl.Dock = DockStyle.Fill;
			udtCntrl.Location = new Point(0, 0);
			udtCntrl.Name = "udtCntrl";
			udtCntrl.AccessibleName = "acc_udtCntrl";
			udtCntrl.TabIndex = 0;

			Controls.Add(udtCntrl);
			// The height handler is attached before Init so a resize requested during
			// initialization is applied.
			udtCntrl.ChangeDialogHeight += new NewUserDataTypeControl.ChangeDialogHeightEventHandler(udtCntrl_ChangeDialogHeight);
			udtCntrl.Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Ctor

		#region Events

		/// <summary>
		/// Sets the dialog to the needed size.
		/// </summary>
		/// <param name="height">The height to increase.</param>
		private void udtCntrl_ChangeDialogHeight(int height)
		{
			ClientSize =
				new Size(ClientSize.Width, height);
		}

		/// <summary>
		/// If the dialog is being closed, then store settings.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NewUserDataType_Closing(object sender, CancelEventArgs e)
		{
			// Nothing is saved when the close was cancelled.
			if (!e.Cancel)
			{
				ISettingsService settingsService = m_PLC.Services.Settings;

				// Values are written only for keys that already exist, so closing never creates
				// new settings entries.
				if (settingsService.SettingExists(SettingPathLanguage + SettingLastButtonSelected))
				{
					settingsService.SetValue<int>(SettingPathLanguage + SettingLastButtonSelected, LastSelectedButton);
				}

				if (settingsService.SettingExists(SettingPathLanguage + SettingIsCollapsed))
				{
					// Booleans are stored as 1 or 0; reading treats any value above 0 as true.
					settingsService.SetValue<int>(SettingPathLanguage + SettingIsCollapsed, (PaletteCollapsed) ? 1 : 0);
				}

				if (settingsService.SettingExists(SettingPathLanguage + SettingOpenAfterCreate))
				{
					settingsService.SetValue<int>(SettingPathLanguage + SettingOpenAfterCreate, (CheckBoxAddAndOpenChecked) ? 1 : 0);
				}

				if (settingsService.SettingExists(SettingPathLanguage + SettingIsFailSafe))
				{
					settingsService.SetValue<int>(SettingPathLanguage + SettingIsFailSafe, (CheckBoxFailSafeChecked) ? 1 : 0);
				}
			}
		}

		/// <summary>
		/// If the dialog is closed, then detach form all events.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NewUserDataType_Closed(object sender, EventArgs e)
		{
			// Detaching the handler and clearing the controls lets the control be released after
			// the dialog closes.
			if (udtCntrl!=null && !udtCntrl.IsDisposed)
			{
				udtCntrl.ChangeDialogHeight -= new NewUserDataTypeControl.ChangeDialogHeightEventHandler(udtCntrl_ChangeDialogHeight);

				udtCntrl.Dispose();
				udtCntrl = null;
				// Clearing runs only while the control still exists and is not disposed, so a
				// second Closed call does nothing.
				Controls.Clear();
			}
		}

		#endregion Events

		#region Methods

		public bool IsUdtNameUniq(string val)
		{
			var factory = m_PLC.Factory as IBlockFactorySupport;
			var name = factory.GetUniqueName(val, BlockClass.Udt, m_Unit);
			// The name counts as unique only when the factory returns it unchanged, meaning it
			// would not have to be altered within this unit.
			return name == val;
		}

		/// <summary>
		/// Returns NameContraintFactory for Name validation.
		/// </summary>
		/// <returns></returns>
		public INameConstraintFactory GetNameConstraintFactory()
		{
			// Loaded once and cached for later name checks.
			if (m_NameConstraintFactory == null)
			{
				var dlcManager = m_Parent.GetWorkingContext().DlcManager;
				m_NameConstraintFactory = dlcManager.Load("Lang.Platform.Namespaces.NameConstraintFactory") as INameConstraintFactory;
			}

			return m_NameConstraintFactory;
		}


        /// <summary>
        /// Returns UniqunessValidator for Name validation.
        /// </summary>
        /// <returns></returns>
        public IUniquenessValidator GetUniquenessValidator()
        {
            if(m_UniquenessValidator == null)
            {
                var nameService = m_Parent.GetWorkingContext().GetCommonService<INameService>();
                var metaType = m_Parent.Context.Meta.GetObjectType(UserTypeData.TypeId);
                // The validator is built once for the user type meta type against the controller
                // target.
                m_UniquenessValidator = new UniquenessValidator(m_PLC.ControllerTarget, metaType, nameService);
            }

            return m_UniquenessValidator;
        }


		/// <summary>
		/// Returns SemanticTree for Name validation.
		/// </summary>
		/// <returns></returns>
		public ISemanticTree GetSemanticTree()
		{
			if (m_SemanticTree==null)
			{
				var dlcManager = m_Parent.GetWorkingContext().DlcManager;
				var semanticTreeFactory = dlcManager.Load("Lang.Symbols.SemanticModel.SemanticTreeFactory") as ISemanticTreeFactory;

				// The tree is created once and reused for every named value type name lookup.
				m_SemanticTree = semanticTreeFactory.CreateSemanticTree((ISwTarget)GetSplSwTarget(), false);
			}

			return m_SemanticTree;
		}

		/// <summary>
		/// Read dialog settings of dialog.
		/// </summary>
		private void GetDialogSettings()
		{
			ISettingsService settingsService = m_PLC.Services.Settings;

			// The last radio selection is restored only for non fail-safe parents inside a
			// non-default unit; otherwise it stays 0, the user type choice.
			if (!InternalUtilities.IsFailsafeObject(m_Parent)
				&& IsSwUnitSupported && settingsService.SettingExists(SettingPathLanguage + SettingLastButtonSelected)) // TIAP Approval Issue
			{
				LastSelectedButton = (int)settingsService.GetValue<int>(SettingPathLanguage + SettingLastButtonSelected);
			}

			if (settingsService.SettingExists(SettingPathLanguage + SettingIsCollapsed))
			{
				int collapsed = (int)settingsService.GetValue<int>(SettingPathLanguage + SettingIsCollapsed);
				PaletteCollapsed = (collapsed > 0);
			}

			if (settingsService.SettingExists(SettingPathLanguage + SettingIsFailSafe))
			{
				int failsafe = (int)settingsService.GetValue<int>(SettingPathLanguage + SettingIsFailSafe);
				CheckBoxFailSafeChecked = (failsafe > 0);
			}

			if (settingsService.SettingExists(SettingPathLanguage + SettingOpenAfterCreate))
			{
				int openaftercreate = (int)settingsService.GetValue<int>(SettingPathLanguage + SettingOpenAfterCreate);
				CheckBoxAddAndOpenChecked = (openaftercreate > 0);
			}
		}

		/// <summary>
		/// Determines namespace and udt name.
		/// </summary>
		/// <returns></returns>
		private void LoadEntityNames(string uniqueName)
		{
			if ((IsSwUnitSupported))
			{
				// Only a non-default unit gives a namespace; otherwise UdtNamespace stays empty
				// and names are generated without a prefix.
				UdtNamespace = m_Unit?.DefaultNamespace;
			}
		}

		/// <summary>
		/// Returns the default type name for a UDT.
		/// Attention! Unique name is not check with the UDT wizard factory, because the start of the wizard
		/// creates an instance and checks the unique name with it.
		/// </summary>
		/// <returns></returns>
		internal string GetDefaultName(
			int lastSelectedButton)
		{
			string defaultNvt = GetDefaultNameFromResourceFile(lastSelectedButton);

			// An empty resource string would give an empty name, so it is reported as an error
			// instead.
			if (string.IsNullOrEmpty(defaultNvt))
				throw new BlockLogicException("Couldn't load default name string from resource assembly");
			// Button 1 selects a named value type. Its uniqueness comes from the semantic tree
			// scope, not from the block factory, and no namespace prefix is added.
			if (lastSelectedButton == 1)
			{
				defaultNvt = GetUniqueNameForNvt(defaultNvt);
				return defaultNvt;
			}

			// Add prefix
			if (!string.IsNullOrEmpty(UdtNamespace))
			{
				defaultNvt = GetDefaultNameWithNamespace(lastSelectedButton);
			}
			else
			{
				var blockService = m_Parent.GetWorkingContext().GetCommonService<IBlockService>();
				// Without a namespace the block service makes the name unique relative to the
				// parent object, starting from format index 1.
				defaultNvt = blockService.GetUniqueName(m_Parent, string.Format(defaultNvt,1));
			}

			return defaultNvt;
		}

		private string GetUniqueNameForNvt(string defaultName)
		{
			ISemanticTree tree = GetSemanticTree();
			List<string> nameParts = new List<string>();
			IScope scope = null;
			if (String.IsNullOrEmpty(UdtNamespace))
			{
				// Without a namespace the program's root scope is used; a root declaration that is
				// not an IProgramDeclaration throws on the cast.
				scope = ((IProgramDeclaration)tree.RootDeclaration)?.LocalScope;
			}
			else
			{
				// The namespace is split into parts and linked to a namespace declaration in the
				// semantic tree. If any step yields null, scope stays null and the unmodified
				// default name is returned.
				nameParts.AddRange(Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NamespaceUtilities.SplitNamespaceToParts(UdtNamespace));
				var blockService = m_PLC.ControllerTarget?.DlcLocater().LoadDlc <ISymbolFactory>("Lang.Symbols.SemanticModel.SymbolFactory");
				var symbolLinker = blockService?.CreateLinkerInstance(tree);
				var declarationMatchCondition = blockService?.CreateDeclarationKindMatchCondition(new List<DeclarationKind>() { DeclarationKind.Namespace }, true);
				var resolution = symbolLinker?.LinkSymbol(nameParts, declarationMatchCondition);
				var namespaceDeclaration = resolution?.Declaration as INamespaceDeclaration;
				if (namespaceDeclaration != null)
				{
					scope = namespaceDeclaration.LocalScope;
				}
			}

			// An empty or null result from the scope falls back to the resource default, which may
			// then not be unique.
			var uniqueName = scope?.GetUniqueNameInScope(defaultName);
			if (!string.IsNullOrEmpty(uniqueName))
			{
				return uniqueName;
			}
			return defaultName;

		}
		private static string GetDefaultNameFromResourceFile(int lastSelectedButton)
		{
			// Button 0 loads the user type default, every other value the named value type
			// default; both use the current UI culture.
			return (lastSelectedButton == 0) ?
							BlockLogicResource.ResourceManager.GetString("DefaultUsertypeName", System.Threading.Thread.CurrentThread.CurrentUICulture) :
							BlockLogicResource.ResourceManager.GetString("DefaultNamedValueTypeName", System.Threading.Thread.CurrentThread.CurrentUICulture);
		}

		/// <summary>
		/// Returns the default type name with namespace for a UDT.
		/// Attention! Unique name is check with the UDT wizard factory, because is better getting a unique name with namespace.
		/// </summary>
		/// <returns></returns>
		private string GetDefaultNameWithNamespace(
			int lastSelectedButton)
		{
			string defaultName = GetDefaultNameFromResourceFile(lastSelectedButton);

			// The prefix length is taken before calling the factory and relies on the returned
			// name starting with this exact prefix.
			string defaultNameWithNamspace = UdtNamespace + ".";

			int length = defaultNameWithNamspace.Length;

			var factory = m_PLC.Factory as IBlockFactorySupport;
			// Uniqueness is checked on the qualified name, so a name taken in another namespace
			// does not force a different suffix here. The resource text is a format string; the
			// first proposal uses index 1.
			var nameWithNamespace = factory.GetUniqueName(defaultNameWithNamspace + string.Format(defaultName,1), BlockClass.Udt, m_Unit);

			// The factory returns a unique name that still carries the "Namespace." prefix;
			// removing exactly the prefix length leaves the bare type name. With namespace "Lib"
			// the prefix "Lib." is 4 characters, so "Lib.Name_2" becomes "Name_2".
			return nameWithNamespace.Remove(0, length);
		}

		/// <summary>
		/// Returns the splTarget as supported interface version, else null.
		/// </summary>
		/// <returns></returns>
		private ISplSwTarget GetSplSwTarget()
		{
            var dlcManager = m_Parent.GetWorkingContext().DlcManager;
            var domainObjectSupport = (ICoreToDomainObjectSupport)dlcManager.Load("Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
            // Returns null when the target does not provide ISplSwTarget, in which case the
            // semantic tree is created with a null target.
            return (ISplSwTarget)domainObjectSupport.TryGetDomainObject(typeof(ISplSwTarget), m_PLC.ControllerTarget);
        }

		#endregion Methods

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewUserDataType));
            this.SuspendLayout();
            // 
            // NewUserDataType
            // 
            this.ApplyAutoScaleDimension();
            this.ApplyAutoScaleMode();
            this.Size = new System.Drawing.Size(700, 600);
            this.ClientSize = new System.Drawing.Size(700, 505 );
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Name = "NewUserDataType";
            this.AccessibleName = "acc_NewUserDataType";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.NewUserDataType_Closing);
            this.Closed += new EventHandler(this.NewUserDataType_Closed);
            this.ResumeLayout(false);
        }

		#endregion  Windows Form Designer generated code
	}
}
