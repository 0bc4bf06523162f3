/*
 * Drives a dialog control for creating one new block of the Method block class. OnLoad builds the
 * single type button, whose Tag holds a TypeDetailsMethod panel, activates it, and fills the name
 * box with a unique default name. Child panels report errors and hints through the IParentControl
 * members into two per-control dictionaries. The OK handler refuses to close while an enabled
 * control still has an error. After the dialog closes with OK, a caller can run GenerateCommand
 * and read NewBlockCommand, which carries the name, the details panel's own arguments and the
 * non-empty header texts.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using System.Drawing;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOL.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   internal class NewMethodBlockControl : Siemens.Automation.UI.Controls.UserControl, IParentControl
   {
      /// <summary>
      /// When true, switching the active type button keeps whatever the user typed instead of
      /// restoring OldMethodName.
      /// </summary>
      internal bool NameManuallyChanged { get; set; }

      /// <summary>
      /// Holds the unique default name computed in OnLoad, so it can be put back into the name box
      /// on type activation.
      /// </summary>
      public string OldMethodName { get; set; }

      #region Events

      /// <summary>
      /// Raised with the bottom edge of the buttons panel, which is the total height the stacked
      /// panels need.
      /// </summary>
      public event ChangeDialogHeightEventHandler ChangeDialogHeight;

      #endregion // Events

      #region ContructionHelpers

      /// <summary>
      /// Copes with no subscribers by skipping the call.
      /// </summary>
      protected virtual void OnChangeDialogHeight(int height)
      {
         if (ChangeDialogHeight != null)
            ChangeDialogHeight(height);
      }
      #endregion

      #region Constants

      /// <summary>
      /// Identifier handed to the command processor in GenerateCommand to create the add-block
      /// command.
      /// </summary>
      private const string c_BlockProcessorNewBlock = "IECPL.BlockLogic.AddNewBlock";

      #endregion // Constants

      public const string SettingPathLanguage = "BlockLogic/Language/";
      /// <summary>
      /// Settings key for the GUI language; changes to it are forwarded as LanguageChanged.
      /// </summary>
      private const string c_PredefinedLanguageCurrentGuiLanguage = "_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE";
      #region Error Management

      /// <summary>
      /// Error text per control, filled by the details panel and child panels; any entry for an
      /// enabled control blocks OK.
      /// </summary>
      private readonly PEDictionary<object, string> m_ControlToMessage
          = new PEDictionary<object, string>();

      /// <summary>
      /// Hint text per control, shown only when the control has no error entry.
      /// </summary>
      private readonly PEDictionary<object, string> m_ControlToHint
          = new PEDictionary<object, string>();

      /// <summary>
      /// One shared tip instance, so showing a tip for one control replaces any other.
      /// </summary>
      private readonly RolloutInfo m_RolloutTipInfo = new RolloutInfo();

      #endregion // Error Management

      #region Fields

      private readonly Siemens.Welrator.PlcLanguages.Utilities.Resource.ImageResourceManager m_ImageResourceManager = new Siemens.Welrator.PlcLanguages.Utilities.Resource.ImageResourceManager();

      private readonly ICoreObject m_ParentCoreObject;

      private readonly VELVOTROInfo m_PLC;

      private readonly IWorkingContext m_WorkingContext;

      private readonly ISettingsService m_SettingsService;

      /// <summary>
      /// The type button currently switched on; null until OnLoad activates the first one.
      /// </summary>
      private IconicButton m_ActiveButton;

      private ICommand m_NewBlockCommand;

      /// <summary>
      /// Set by SaveHeaderAttributes and cleared by RestoreHeaderAttributes, so a restore only
      /// applies values saved since the last restore.
      /// </summary>
      private bool m_RestoreNeeded;

      /// <summary>
      /// Header texts saved from the palette so RestoreHeaderAttributes can write them back.
      /// </summary>
      private string m_HeaderAuthor;
      private string m_HeaderFamily;
      private string m_HeaderVersion;
      private string m_HeaderUserID;

      /// <summary>
      /// Details panel of the active type; it supplies error events, CanCreate and its own command
      /// arguments.
      /// </summary>
      private ITypeDetailsControl m_ActiveDetailsControl
          = null;

      private Siemens.Automation.UI.Controls.Form m_ParentForm;
      private readonly string m_DefaultMethodBlockName;
      private INameConstraintFactory m_NameConstraintFactory;
      private ILegacyBlockUniquenessService m_UniquenessService;
      private INameService m_NameService;

      private System.ComponentModel.IContainer components;
      private NewBlockPanelName panelName;
      private NewBlockDetailsPalette paletteDetails;
      private NewBlockButtonsPanel panelButtons;
      private IconicButton iconicButtonMth;
      private Siemens.Automation.UI.Controls.Panel panelTypeSelector;
      private Siemens.Automation.UI.Controls.GroupBox groupBoxTypeDetails;
      private Siemens.Automation.UI.Controls.GroupBox groupBoxTypeSelector;

      #endregion // Fields

      #region Construction

      /// <summary>
      /// The argument checks run in the order command, parentCoreObject, workingContext, so a call
      /// with several nulls reports the first of these. The parent and context must be stored
      /// before InitializeComponent, because NewBlockPanelName receives the parent object there.
      /// </summary>
      public NewMethodBlockControl(IWorkingContext workingContext, ICoreObject parentCoreObject, ICommand command)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }
         m_ParentCoreObject = parentCoreObject ?? throw new ArgumentNullException("parentCoreObject");
         m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
         m_PLC = parentCoreObject.GetTargetInfo();

         // The settings service may be absent; every later use checks for null except CleanUp,
         // which fetches it again.
         m_SettingsService = m_WorkingContext.GetCommonService<ISettingsService>();

         m_DefaultMethodBlockName = BlockLogicResource.GetMenuString("DefaultMethodBlockName");

         if (m_SettingsService != null)
         {
            m_SettingsService.GetValue<string>(c_PredefinedLanguageCurrentGuiLanguage);
            // This handler is removed again in CleanUp and in Dispose.
            m_SettingsService.AddSettingChangedEventHandler(c_PredefinedLanguageCurrentGuiLanguage, SettingsService_LanguageChanged);
         }

         InitializeComponent();

         InitControlTexts();
      }

      #endregion // Construction

      /// <summary>
      /// Reads m_ActiveDetailsControl and the panel texts, so it expects OnLoad to have activated a
      /// type first. The name is always passed, even when empty. The details panel adds its
      /// arguments before the palette texts. Each call creates a fresh command and replaces the
      /// previous one.
      /// </summary>
      public void GenerateCommand()
      {
         var commandProcessor = m_WorkingContext.GetCommonService<ICommandProcessor>();
         m_NewBlockCommand = commandProcessor.CreateCommand(c_BlockProcessorNewBlock);

         // The processor may hand back a command without an object list; a list sized for the
         // single parent object is created then.
         if (m_NewBlockCommand.CommandObjects == null)
         {
            m_NewBlockCommand.CommandObjects = new List<object>(1);
         }

         m_NewBlockCommand.CommandObjects.Add(m_ParentCoreObject);
         m_NewBlockCommand.WorkingContext = m_WorkingContext;
         m_NewBlockCommand.Arguments.Add("CreatedByUI", true);
         m_NewBlockCommand.Arguments.Add("Name", panelName.TextBoxName.Text);
         m_ActiveDetailsControl.FillNewBlockCommand(m_NewBlockCommand);

         AddArgumentFromControl(m_NewBlockCommand.Arguments, "Title", paletteDetails.TextBoxTitle);
         AddArgumentFromControl(m_NewBlockCommand.Arguments, "Comment", paletteDetails.TextBoxComment);
         AddArgumentFromControl(m_NewBlockCommand.Arguments, "HeaderName", paletteDetails.TextBoxUserID);
         AddArgumentFromControl(m_NewBlockCommand.Arguments, "HeaderFamily", paletteDetails.TextBoxFamily);
         AddArgumentFromControl(m_NewBlockCommand.Arguments, "HeaderVersion", paletteDetails.TextBoxVersion);
         AddArgumentFromControl(m_NewBlockCommand.Arguments, "HeaderAuthor", paletteDetails.TextBoxAuthor);
      }

      private void InitControlTexts()
      {
         // The palette caption comes from a multi-language resource, so it follows the GUI
         // language.
         paletteDetails.MultiLanguageCaption = new MultiLanguageString("Additionalinformation", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      }

      public ICommand NewBlockCommand => m_NewBlockCommand;

      /// <summary>
      /// Empty text leaves the argument out entirely. For example, a Title box holding "" adds
      /// nothing, while one holding "Pump" adds Title = "Pump".
      /// </summary>
      private static void AddArgumentFromControl(NameObjectCollection arguments, string argumentName, Control control)
      {
         if (control.Text.Length > 0)
         {
            arguments.Add(argumentName, control.Text);
         }
      }

      /// <summary>
      /// The buttons panel moves when the palette above it grows or shrinks, so the dialog height
      /// is recomputed.
      /// </summary>
      private void PanelButtons_LocationChanged(object sender, EventArgs e)
      {
         PaletteDetails_CollapsedChanged(null, null);
      }

      /// <summary>
      /// The palette height is set to header plus container only while expanded. The reported
      /// dialog height is always the buttons panel's bottom edge, because all panels are docked in
      /// a stack.
      /// </summary>
      private void PaletteDetails_CollapsedChanged(object sender, EventArgs e)
      {
         int height = paletteDetails.HeaderHeight;
         if (!paletteDetails.Collapsed)
         {
            height += paletteDetails.ContainerHeight;

            paletteDetails.Height = height;
         }

         OnChangeDialogHeight(panelButtons.Bottom);
      }

      /// <summary>
      /// The icon is requested at 48 by 48 logical units and converted to device size, so it scales
      /// with the display DPI.
      /// </summary>
      private Bitmap GetBitmap(string iconname)
      {
         var imageResource = m_ImageResourceManager.Get(typeof(MenuService), iconname);
         return imageResource.Bitmap(Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new Size(48, 48)));
      }

      /// <summary>
      /// The work is done on load rather than in the constructor, because it needs the parent form
      /// and a completed layout.
      /// </summary>
      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         // The details panel is created hidden and stored in the button Tag. IconicButtonMth_Click
         // later shows it and adds it to the details group box.
         Control detailsControl = new TypeDetailsMethod(this);
         detailsControl.Visible = false;
         detailsControl.Location = new Point(1, 1);
         iconicButtonMth.Tag = detailsControl;
         iconicButtonMth.Click += IconicButtonMth_Click;
         iconicButtonMth.ButtonLayout = IconicButtonLayout.IconAndText;
         iconicButtonMth.IconDefault = GetBitmap("ICO_PE_ProgramBlockMTH_Public");
         iconicButtonMth.IconDisabled = GetBitmap("ICO_PE_ProgramBlockMTH_Public");
         iconicButtonMth.IconDown = GetBitmap("ICO_PE_ProgramBlockMTH_Public");
         iconicButtonMth.IconNormal = GetBitmap("ICO_PE_ProgramBlockMTH_Public");
         iconicButtonMth.IconOver = GetBitmap("ICO_PE_ProgramBlockMTH_Public");
         iconicButtonMth.MultiLanguageText = new MultiLanguageString("MTHFullName", typeof(Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames));
         iconicButtonMth.SwitchMode = true;
         iconicButtonMth.TextAlign = ContentAlignment.MiddleCenter;

         // Accept and cancel buttons are set only when the direct parent is the framework Form, so
         // Enter and Escape trigger OK and Cancel.
         m_ParentForm = Parent as Siemens.Automation.UI.Controls.Form;
         if (m_ParentForm != null)
         {
            m_ParentForm.AcceptButton = panelButtons.ButtonOK;
            m_ParentForm.CancelButton = panelButtons.ButtonCancel;
         }
         // Invoked directly so the single type is active without a user click. This subscribes its
         // error events and initializes it.
         IconicButtonMth_Click(iconicButtonMth, EventArgs.Empty);

         paletteDetails.Collapsed = true;

         // Called explicitly so the dialog height is reported for the collapsed palette on first
         // display.
         PaletteDetails_CollapsedChanged(null, null);

         // Index 1 is formatted into the resource format string. The factory then turns the result
         // into a name unique among Method blocks.
         OldMethodName = m_PLC.Factory.GetUniqueName(string.Format(m_DefaultMethodBlockName, 1), Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Method, null);
         panelName.TextBoxName.Text = OldMethodName;
         // Validates the default name at once so any name error is registered before the user
         // types.
         panelName.TriggerTextBoxNameValidation(new CancelEventArgs());

         // The open-editor option is forced on, and the user can neither see nor change it.
         panelButtons.CheckBoxOpenEditor.Enabled = false;
         panelButtons.CheckBoxOpenEditor.Checked = true;
         panelButtons.CheckBoxOpenEditor.Visible = false;
      }

      private void SettingsService_LanguageChanged(object sender, SettingChangedEventArgs args)
      {
         if (LanguageChanged != null)
            LanguageChanged(this, EventArgs.Empty);
      }

      /// <summary>
      /// Returns the block class used for name uniqueness checks: Method while the MTH button is
      /// active, OB before any button has been activated.
      /// </summary>
      private Lang.Types.DOLExternal.TypeSystem.BlockClass GetTRefTypeToCheck()
      {
         if (m_ActiveButton == iconicButtonMth)
         {
            return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Method;
         }

         return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB;
      }


      #region IParentControl Members

      /// <summary>
      /// True while the cancel button has focus, so child panels can tell that the user is leaving
      /// rather than finishing the input.
      /// </summary>
      bool IParentControl.CancelTextBoxValidation
         => panelButtons.ButtonCancel.Focused;


      bool IParentControl.CreationStarted
         => false;

      public VELVOTROInfo PLC
          => m_PLC;

      public ISplSwUnit ContainingUnit
         => null;
      IProgrammingLanguageService IParentControl.IProgrammingLanguageService
      {
         get
         {
            return m_WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.CompilerDescriptionService") as IProgrammingLanguageService;
         }
      }

      bool IParentControl.IsAborting
         => panelButtons.ButtonCancel.Focused;

      /// <summary>
      /// Treats a missing parent and a parent that is being deleted the same as a deleted one.
      /// </summary>
      bool IParentControl.IsCoreParentDeleted
      {
         get
         {
            if (m_ParentCoreObject == null)
            {
               return true;
            }
            if (m_ParentCoreObject.IsDeleted || m_ParentCoreObject.IsDeleting)
            {
               return true;
            }

            return false;
         }
      }
      ISettingsService IParentControl.ISettingsService
      {
         get
         {
            return m_SettingsService;
         }
      }

      ICoreObject IParentControl.Parent
         => m_ParentCoreObject;

      VELVOTROInfo IParentControl.PLC
         => m_PLC;

      public event EventHandler LanguageChanged;

      void IParentControl.AddHint(Control sender, string hint)
      {
         m_ControlToHint.Add(sender, hint);
      }

      void IParentControl.AddMessage(Control sender, string message)
      {
         m_ControlToMessage.Add(sender, message);
      }

      /// <summary>
      /// Prefers the create button when it is enabled and falls back to OK; with both disabled
      /// nothing happens.
      /// </summary>
      void IParentControl.CommitCreation()
      {
         if (panelButtons.ButtonCreate.Enabled)
         {
            panelButtons.ButtonCreate.Select();

            buttonCreate_Click(panelButtons.ButtonOK, EventArgs.Empty);
         }
         else if (panelButtons.ButtonOK.Enabled)
         {
            panelButtons.ButtonOK.Select();

            buttonOK_Click(panelButtons.ButtonOK, EventArgs.Empty);
         }
      }

      #endregion

      #region Visualization

      /// <summary>
      /// A second click on the already active button only re-asserts its pressed state. Activation
      /// subscribes the details panel's error events, which CleanUp removes again. The Tag must be
      /// both a UserControl and an ITypeDetailsControl, because both casts throw otherwise.
      /// </summary>
      private void IconicButtonMth_Click(object sender, EventArgs e)
      {
         var NormalButton = sender as IconicButton;

         if (NormalButton == m_ActiveButton)
         {
            m_ActiveButton.SwitchState = true;
            return;
         }
         m_ActiveButton = NormalButton;
         if (m_ActiveButton != null)
         {
            var UserControlToDisplay = (Siemens.Automation.UI.Controls.UserControl)m_ActiveButton.Tag;
            // A panel that is already visible counts as active, so it is not initialized a second
            // time.
            if (UserControlToDisplay != null && UserControlToDisplay.Visible == true)
            {
               m_ActiveButton.SwitchState = true;
               return;
            }

            // The wait cursor covers Initialize; it is reset at the end of this branch.
            this.Cursor = Cursors.WaitCursor;
            m_ActiveDetailsControl = (ITypeDetailsControl)m_ActiveButton.Tag;
            m_ActiveButton.SwitchState = true;
            if (m_ActiveDetailsControl != null)
            {
               m_ActiveDetailsControl.AddError += NewBlockControl_AddError;
               m_ActiveDetailsControl.RemoveError += NewBlockControl_RemoveError;
               m_ActiveDetailsControl.Initialize();
            }

            if (UserControlToDisplay != null)
            {
               UserControlToDisplay.Visible = true;
               groupBoxTypeDetails.Controls.Add(UserControlToDisplay);
               // OK is enabled only if the details panel reports that it can be confirmed.
               if (UserControlToDisplay.Visible == true && m_ActiveDetailsControl.EnableOK)
               {
                  panelButtons.ButtonOK.Enabled = true;
               }
               else
               {
                  panelButtons.ButtonOK.Enabled = false;
               }
            }


            // Restores the generated default unless the user edited the name. Validation runs
            // either way, because the uniqueness class may have changed.
            if (!NameManuallyChanged)
            {
               panelName.TextBoxName.Text = OldMethodName;
            }
            panelName.TriggerTextBoxNameValidation(new CancelEventArgs());

            m_ActiveDetailsControl.UpdateHeaderAttributes();

            this.Cursor = Cursors.Default;
         }
      }
      #endregion

      #region Implementation

      /// <summary>
      /// Sets removed to true only when the control had an entry with non-null text; that entry is
      /// then deleted.
      /// </summary>
      private void NewBlockControl_RemoveError(Control sender, out bool removed)
      {
         removed = false;
         string message;
         m_ControlToMessage.TryGetValue(sender, out message);
         if (message != null)
         {
            m_ControlToMessage.Remove(sender);
            removed = true;
         }
      }

      /// <summary>
      /// The feedback text is looked up by error id. It is formatted only when both the text and
      /// its parameters exist, so a missing parameter array leaves the raw text.
      /// </summary>
      private void NewBlockControl_AddError(Control sender, ErrorEventArgs args)
      {
         var message = BlockLogicResource.GetFeedbackString(args.ErrorId);
         if (message != null && args.Parameters != null)
         {
            message = String.Format(message, args.Parameters);
         }
         m_ControlToMessage.Add(sender, message);
      }
      /// <summary>
      /// Without a parent form the click does nothing. Otherwise handlers are released before the
      /// form closes.
      /// </summary>
      private void buttonCancel_Click(object sender, EventArgs e)
      {
         if (m_ParentForm != null)
         {
            CleanUp();
            m_ParentForm.DialogResult = DialogResult.Cancel;
            m_ParentForm.Close();
         }
      }

      private void buttonOK_Click(object sender, EventArgs eventArgs)
      {
         if (m_ActiveDetailsControl == null)
         {
            return;
         }

         // Focuses the first enabled control that has an error and stops there. Errors on disabled
         // controls do not block OK, since the user could not correct them.
         if (m_ControlToMessage.Count > 0)
         {
            foreach (var kvp in m_ControlToMessage)
            {
               var control = (Control)kvp.Key;
               if (control.Enabled)
               {
                  control.Focus();
                  return;
               }
            }
         }

         // The details panel gets the final say after the per-control errors pass.
         if (!m_ActiveDetailsControl.CanCreate())
         {
            return;
         }

         // DialogResult is set before CleanUp and Close, so the caller sees OK.
         if (m_ParentForm != null)
         {
            m_ParentForm.DialogResult = DialogResult.OK;
            CleanUp();
            m_ParentForm.Close();
         }
      }

      /// <summary>
      /// Hides any tip, detaches from the active details panel and tells it the dialog closed. It
      /// also drops the language handler; Dispose repeats this removal.
      /// </summary>
      private void CleanUp()
      {
         ((IParentControl)this).HideRolloutTip();
         if (m_ActiveDetailsControl != null)
         {
            m_ActiveDetailsControl.AddError -= NewBlockControl_AddError;
            m_ActiveDetailsControl.RemoveError -= NewBlockControl_RemoveError;
            m_ActiveDetailsControl.Closed();
         }

         var settingsService = m_WorkingContext.GetCommonService<ISettingsService>();
         settingsService.RemoveSettingChangedEventHandler(c_PredefinedLanguageCurrentGuiLanguage, SettingsService_LanguageChanged);
      }

      private void buttonCreate_Click(object sender, EventArgs eventArgs)
      {
      }

      /// <summary>
      /// Each Enable* member toggles a palette text box. The overloads with a value also overwrite
      /// its text, which is how saved header values are written back.
      /// </summary>
      void IParentControl.EnableTextboxAuthor(bool enable, string value)
      {
         paletteDetails.TextBoxAuthor.Enabled = enable;
         paletteDetails.TextBoxAuthor.Text = value;
      }
      void IParentControl.EnableTextboxComment(bool enable)
      {
         paletteDetails.TextBoxComment.Enabled = enable;
      }

      void IParentControl.EnableTextboxFamily(bool enable, string value)
      {
         paletteDetails.TextBoxFamily.Enabled = enable;
         paletteDetails.TextBoxFamily.Text = value;
      }

      void IParentControl.EnableTextboxTitle(bool enable)
      {
         paletteDetails.TextBoxTitle.Enabled = enable;
      }
      void IParentControl.EnableTextboxUserId(bool enable, string value)
      {
         paletteDetails.TextBoxUserID.Enabled = enable;
         paletteDetails.TextBoxUserID.Text = value;
      }
      void IParentControl.EnableTextboxVersion(bool enable, string value)
      {
         paletteDetails.TextBoxVersion.Enabled = enable;
         paletteDetails.TextBoxVersion.Text = value;
      }

      Lang.Types.DOLExternal.TypeSystem.BlockClass IParentControl.GetTRefTypeToCheck()
      {
         return GetTRefTypeToCheck();
      }

      /// <summary>
      /// Loaded on first request and cached; a null result is requested again on the next call.
      /// </summary>
      INameConstraintFactory IParentControl.GetNameConstraintFactory()
      {
         if (m_NameConstraintFactory == null)
         {

            m_NameConstraintFactory = m_WorkingContext.LoadDlc<Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint.INameConstraintFactory>("Lang.Platform.Namespaces.NameConstraintFactory");

         }

         return m_NameConstraintFactory;
      }

      /// <summary>
      /// A new validator is built on each call. It uses the controller target, the current block
      /// class and the shared cached uniqueness service.
      /// </summary>
      IUniquenessValidator IParentControl.GetUniquenessValidator()
      {
         ILegacyBlockUniquenessService uniquenessService = ((IParentControl)this).GetUniquenessService();

         var extendedBlockType = new ExtendedBlockType(GetTRefTypeToCheck());
         return new BlockUniquenessValidatorForTarget(m_PLC.ControllerTarget,
             extendedBlockType,
             uniquenessService);
      }

      /// <summary>
      /// Created once from the working context and the cached name service, then reused.
      /// </summary>
      ILegacyBlockUniquenessService IParentControl.GetUniquenessService()
      {
         if (m_UniquenessService == null)
         {
            var nameService = GetNameService();
            m_UniquenessService = new BlockUniquenessService(m_WorkingContext, nameService);
         }

         return m_UniquenessService;
      }

      private INameService GetNameService()
      {
         if (m_NameService == null)
         {
            m_NameService = m_WorkingContext.GetCommonService<INameService>();
         }

         return m_NameService;
      }

      /// <summary>
      /// Unsupported here; a call throws NotSupportedException.
      /// </summary>
      public ISemanticTree GetSemanticTree()
      {
         throw new NotSupportedException();
      }

      void IParentControl.HideRolloutTip()
      {
         m_RolloutTipInfo.HideRollOutTip();
      }

      /// <summary>
      /// Returns whether a hint existed, and deletes it if so.
      /// </summary>
      bool IParentControl.RemoveHint(Control sender)
      {
         string hint;
         m_ControlToHint.TryGetValue(sender, out hint);

         if (hint != null)
         {
            m_ControlToHint.Remove(sender);
         }

         return hint != null;
      }

      /// <summary>
      /// Same contract as RemoveHint, applied to the error dictionary.
      /// </summary>
      bool IParentControl.RemoveMessage(Control sender)
      {
         string message;

         m_ControlToMessage.TryGetValue(sender, out message);

         if (message != null)
         {
            m_ControlToMessage.Remove(sender);
         }

         return message != null;
      }

      /// <summary>
      /// Warnings are unsupported here; both warning members throw NotSupportedException.
      /// </summary>
      void IParentControl.AddWarning(Control sender, string message)
      {
         throw new NotSupportedException();
      }

      bool IParentControl.RemoveWarning(Control sender)
      {
         throw new NotSupportedException();
      }

      /// <summary>
      /// The enable flag is applied only when values were saved. The saved state is cleared in
      /// every case, so a second call has no effect until SaveHeaderAttributes runs again.
      /// </summary>
      void IParentControl.RestoreHeaderAttributes(bool enable)
      {
         if (m_RestoreNeeded)
         {
            var parentControl = this as IParentControl;
            parentControl.EnableTextboxAuthor(enable, m_HeaderAuthor);
            parentControl.EnableTextboxFamily(enable, m_HeaderFamily);
            parentControl.EnableTextboxVersion(enable, m_HeaderVersion);
            parentControl.EnableTextboxUserId(enable, m_HeaderUserID);
         }

         m_RestoreNeeded = false;
      }

      /// <summary>
      /// Captures the current header texts and arms the next RestoreHeaderAttributes.
      /// </summary>
      void IParentControl.SaveHeaderAttributes()
      {
         m_HeaderAuthor = paletteDetails.TextBoxAuthor.Text;
         m_HeaderFamily = paletteDetails.TextBoxFamily.Text;
         m_HeaderVersion = paletteDetails.TextBoxVersion.Text;
         m_HeaderUserID = paletteDetails.TextBoxUserID.Text;

         m_RestoreNeeded = true;
      }

      void IParentControl.SetName(string name)
      {
         panelName.TextBoxName.Text = name;
      }

      /// <summary>
      /// An error registered for the control takes priority and is shown in error style. Otherwise
      /// the passed hint is used, or the stored hint if the passed one is empty. When none exists,
      /// no tip is shown. Both styles use a width of 200.
      /// </summary>
      void IParentControl.ShowRolloutTip(Control sender, string hintText)
      {
         string message;

         m_ControlToMessage.TryGetValue(sender, out message);

         if (message != null)
         {
            m_RolloutTipInfo.ErrorText = message;
            m_RolloutTipInfo.ErrorState = ErrorState.Error;
            m_RolloutTipInfo.RolloutWidth = 200;
            m_RolloutTipInfo.ShowRollOutTip(sender);
         }
         else
         {
            if (string.IsNullOrEmpty(hintText))
               m_ControlToHint.TryGetValue(sender, out hintText);

            if (!string.IsNullOrEmpty(hintText))
            {
               m_RolloutTipInfo.ErrorText = hintText;
               m_RolloutTipInfo.ErrorState = ErrorState.Hint;
               m_RolloutTipInfo.RolloutWidth = 200;
               m_RolloutTipInfo.ShowRollOutTip(sender);
            }
         }
      }

      /// <summary>
      /// These validation members report false for every input.
      /// </summary>
      bool IParentControl.ValidateArrayDBUpperLimit(Siemens.Automation.UI.Controls.TextBox textBox, string typeName)
      {
         return false;
      }

      bool IParentControl.ValidateComboBox(Siemens.Automation.UI.Controls.ComboBox comboBox)
      {
         return false;
      }

      bool IParentControl.ValidateNumber(Siemens.Automation.UI.Controls.NumericUpDown numericUpDownNumber, IOBType obType)
      {
         return false;
      }

      bool IParentControl.ValidateNumber(Siemens.Automation.UI.Controls.NumericUpDown numericUpDownNumber, BlockClass type)
      {
         return false;
      }

      #endregion

      #region Designer

      /// <summary>
      /// Besides designer components, this releases the image resource manager and the
      /// language-change handler.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
            m_ImageResourceManager.Dispose();
            if (m_SettingsService != null)
            {
               m_SettingsService.RemoveSettingChangedEventHandler(c_PredefinedLanguageCurrentGuiLanguage, SettingsService_LanguageChanged);
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// With Dock set to Top, the control added last is placed highest. The stack from top to
      /// bottom is therefore name panel, type selector, details palette and buttons. That order
      /// makes panelButtons.Bottom the total height.
      /// </summary>
      private void InitializeComponent()
      {
         var resources = new System.ComponentModel.ComponentResourceManager(GetType());
         panelName = new NewBlockPanelName(this, m_ParentCoreObject, false);
         paletteDetails = new NewBlockDetailsPalette(this);
         panelButtons = new NewBlockButtonsPanel();
         panelTypeSelector = new Siemens.Automation.UI.Controls.Panel();
         groupBoxTypeSelector = new Siemens.Automation.UI.Controls.GroupBox();
         groupBoxTypeDetails = new Siemens.Automation.UI.Controls.GroupBox();
         iconicButtonMth = new IconicButton();
         SuspendLayout();
         resources.ApplyResources(this, "$this");
         Name = "NewMethodBlockControl";
         //
         // panelName
         //
         panelName.SuspendLayout();
         resources.ApplyResources(panelName, "panelName");
         panelName.Name = "panelName";
         Controls.Add(panelName);
         //
         // panelTypeSelector
         //
         panelTypeSelector.SuspendLayout();
         groupBoxTypeDetails.SuspendLayout();
         groupBoxTypeSelector.SuspendLayout();
         resources.ApplyResources(panelTypeSelector, "panelTypeSelector");
         panelTypeSelector.Name = "panelTypeSelector";
         resources.ApplyResources(groupBoxTypeSelector, "groupBoxTypeSelector");
         groupBoxTypeSelector.Name = "groupBoxTypeSelector";
         resources.ApplyResources(groupBoxTypeDetails, "groupBoxTypeDetails");
         groupBoxTypeDetails.Name = "groupBoxTypeDetails";
         resources.ApplyResources(iconicButtonMth, "iconicButtonMTH");
         iconicButtonMth.Name = "iconicButtonMTH";
         panelTypeSelector.Controls.Add(groupBoxTypeSelector);
         panelTypeSelector.Controls.Add(groupBoxTypeDetails);
         groupBoxTypeSelector.Controls.Add(iconicButtonMth);
         //
         // paletteDetails
         //
         paletteDetails.SuspendLayout();
         resources.ApplyResources(paletteDetails, "paletteDetails");
         paletteDetails.Name = "paletteDetails";
         paletteDetails.CollapsedChanged += new PaletteOnCollapsedChangedEventHandler(PaletteDetails_CollapsedChanged);
         //
         // panelButtons
         //
         panelButtons.SuspendLayout();
         resources.ApplyResources(panelButtons, "panelButtons");
         panelButtons.Name = "panelButtons";
         panelButtons.ButtonCreate.Click += buttonCreate_Click;
         panelButtons.ButtonCancel.Click += buttonCancel_Click;
         panelButtons.ButtonOK.Click += buttonOK_Click;
         panelButtons.LocationChanged += PanelButtons_LocationChanged;
         panelButtons.Dock = DockStyle.Top;
         Controls.Add(panelButtons);
         paletteDetails.Dock = DockStyle.Top;
         Controls.Add(paletteDetails);
         panelTypeSelector.Dock = DockStyle.Top;
         Controls.Add(panelTypeSelector);
         panelName.Dock = DockStyle.Top;
         Controls.Add(panelName);
         panelName.ResumeLayout(false);
         groupBoxTypeDetails.ResumeLayout(false);
         groupBoxTypeSelector.ResumeLayout(false);
         panelTypeSelector.ResumeLayout(false);
         paletteDetails.ResumeLayout(false);
         panelButtons.ResumeLayout(false);
         ResumeLayout(false);
      }

      #endregion
   }

}
