using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
  /// <summary>
  /// Dialog for RuntimeGroup.
  /// </summary>
  internal class RuntimegroupDialog : Siemens.Automation.UI.Controls.UserControl, IRuntimegroupDialog
  {
    /// <summary>
    /// temporary state
    /// </summary>
    private bool m_IsForPlus = false;

    /// <summary>
    /// dialog frame member variable
    /// </summary>
    private IDialogFrame m_DialogFrame;

    /// <summary>
    /// save the result of the dialog
    /// </summary>
    private DialogResult m_DialogResult;
    
    /// <summary>
    /// the view frame
    /// </summary>
    private IViewFrame m_ViewFrame;
    
    /// <summary>
    /// reference to command
    /// </summary>
    private Siemens.Automation.CommonServices.ICommand m_Command;
    
    /// <summary>
    /// processor
    /// </summary>
    private readonly Automation.CommonServices.ICommandProcessor m_CommandProcessor;
    
    /// <summary>
    /// generic browser
    /// </summary>
    private readonly Automation.CommonServices.IGenericBrowser m_GenericBrowser;
    
    /// <summary>
    /// view to have a method that provides references
    /// </summary>
    private readonly ISafetyView m_SafetyView;

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="safetyView">view</param>
    public RuntimegroupDialog(ISafetyView safetyView)
		{
      // args
      if (null == safetyView)
      {
        // The safety view supplies the view manager, command processor, settings and context, so
        // nothing works without it.
        throw new ArgumentNullException("safetyView");
      }
      // set members
      this.m_SafetyView = safetyView;
      // set members
      this.ViewManager = this.m_SafetyView.ViewManager;
      this.m_CommandProcessor = safetyView.CommandProcessor;
      this.SettingsService = safetyView.SettingsService;
      // browser
      this.m_GenericBrowser = BusinessLogicHelper.GetGenericBrowser(safetyView.WorkingContext);
			// Runs after all members are set, since the fields it relies on must already exist.
			InitializeComponent();
		}

    /// <summary>
    /// Gets the settings service.
    /// </summary>
    private Automation.CommonServices.SettingsService.ISettingsService SettingsService
    {
      get;
    }

    /// <summary>
    /// Gets the view manager.
    /// </summary>
    private IViewManager ViewManager
    {
      get;
    }

    #region IRuntimegroupDialog implementations
    /// <summary>
    /// displays the dialog for general use and returns user selection
    /// </summary>
    /// <param name="coreObject">coreobject for dialog</param>
    /// <returns>state of user selection (error, cancel, ok)</returns>
    DialogResult IRuntimegroupDialog.ShowRuntimeGroupDialog(Automation.ObjectFrame.ICoreObject coreObject)
    {
      // The plus flag must be known before CreateFrame, which picks the view name from it.
      IFCpu fFcpu = m_SafetyView.FailsafeCoreObjectFactory.Create<IFCpu>(m_SafetyView.Cpu);
      // plus cpu -> plus view
      this.m_IsForPlus = fFcpu.TypeInformation.IsPlus;
      this.CreateFrame(coreObject);

      // create frame successfully -> fill dialog
      if (null != this.m_DialogFrame)
      {
        // The dialog frame is replaced by the parent frame of the created view frame.
        this.m_DialogFrame = (IDialogFrame)((IFrame)this.m_ViewFrame).ParentFrame;
        // set caption
        ((IFrame)this.m_DialogFrame).Caption = new MultiLanguageString("HeadingCaption", typeof(RuntimegroupDialog), fFcpu.Name);
        // set frame control name
        ((IFrame)this.m_DialogFrame).FrameControl.Name = "RuntimegroupDialogFailsafe";
        // load settings
        this.LoadSettings();
        // show dialog box and return result
        m_DialogResult = this.m_DialogFrame.Show();
      }
      // dialog cancelled/not ok
      return m_DialogResult;
    }
    /// <summary>
    /// return the current dialog frame
    /// </summary>
    IDialogFrame IRuntimegroupDialog.DialogFrame
    {
      get
      {
        // dialog frame not created!
        if (null == m_DialogFrame)
        {
          // Obtained lazily from the view frame, so this property needs CreateFrame to have set
          // m_ViewFrame first.
          m_DialogFrame = (IDialogFrame)m_ViewFrame.GetService(typeof(IDialogFrame));
        }
        return m_DialogFrame;
      }
    }
    #endregion custom implementations

    /// <summary>
    /// gets the created command
    /// </summary>
    Siemens.Automation.CommonServices.ICommand IRuntimegroupDialog.ICommand
    {
      get { return this.m_Command; }
    }

    /// <summary>
    /// clear selection checkbox?
    /// </summary>
    bool IRuntimegroupDialog.SelectRuntimegroup
    {
      get
      {
        // Without a dialog frame the checkbox counts as unchecked.
        return (  (null != m_DialogFrame)
                &&(m_DialogFrame.CheckBoxState));
      }
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // RuntimegroupDialog
      // 
      this.Name = this.GetType().Name;
      DpiAwarenessHelper.ApplyAutoScaleMode(this);
      DpiAwarenessHelper.ApplyAutoScaleDimension(this);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// create frame - control creation
    /// </summary>
    /// <param name="failsafeInfoObject">failsafe info object for the dialog</param>
    private void CreateFrame(Siemens.Automation.ObjectFrame.ICoreObject failsafeInfoObject)
    {
      // The wait cursor covers the creation of the view, which may take a while.
      System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
      IFrameGroup frameGroup = this.ViewManager.CreateFrameGroup(null);
      // view name (runtimegroup or expert mode)
      string viewName = this.m_IsForPlus ? "Siemens.Simatic.Safety.UI.PlusRuntimeGroupDialog" : "Siemens.Simatic.Safety.UI.RuntimeGroupDialog";
      // create payload
      RuntimegroupViewPayload payLoad = new RuntimegroupViewPayload(failsafeInfoObject, m_SafetyView.HwcnInfo, this.m_GenericBrowser, this.SettingsService, m_SafetyView.FailsafeObjectFactory, m_SafetyView.RuntimegroupLogic);
      // create frame and register event
      this.m_ViewFrame = frameGroup.Show(viewName, payLoad) as IViewFrame;
      ((IRuntimegroupDialog)this).DialogFrame.FrameControl.HelpRequested += this.FrameControlHelpRequested;
      ((IRuntimegroupDialog)this).DialogFrame.ButtonPressed += this.DialogFrameButtonPressed;
      // The cursor is only reset when frame creation does not throw.
      System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
    }

    /// <summary>
    /// event handler for button pressed from dialog frame
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event arguments as DialogFrameButtonEventArgs</param>
    private void DialogFrameButtonPressed(object sender, DialogFrameButtonEventArgs e)
    {
      // OK button!
      if (DialogResult.OK == e.DialogResult)
      {
        // view is failsafe base view
        IRuntimegroupView view = this.m_ViewFrame.View as IRuntimegroupView;
        if (view == null)
        {
          // Without a runtime group view the dialog closes with OK and no command is created.
          return;
        }
        // invalid state?
        if (!view.ValidateChildren())
        {
          // Setting None keeps the dialog open so the user can correct the invalid input.
          e.DialogResult = DialogResult.None;
          return;
        }
        // return command arguments
        this.m_Command = this.m_CommandProcessor.CreateCommand("S7FP.CreateRuntimegroup");
        // The command is created only on a valid OK; on cancel the ICommand property stays null.
        this.m_Command.Arguments = view.GetCommandArguments();
      }
    }

    /// <summary>
    /// invokes the help mechanism
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="helpEvent">event arguments</param>
    private void FrameControlHelpRequested(object sender, HelpEventArgs helpEvent)
    {
      helpEvent.Handled = true;
      // This dialog always opens the same help topic.
      HelpProviderManager.ShowContextHelp(new HelpTopicReference("ProgFail", 1102));
    }

    /// <summary>
    /// Settings handling
    /// </summary>
    private void LoadSettings()
    {
      // there are settings? -> read and set the dialog checkbox status
      if (SettingsService.SettingExists("FailsafeSettings/UserInterface/RuntimegroupDialog/AddNewAndOpen"))
      {
        ((IRuntimegroupDialog)this).DialogFrame.CheckBoxState = SettingsService.GetValue<bool>("FailsafeSettings/UserInterface/RuntimegroupDialog/AddNewAndOpen");
      }
      else
      { // set default
        ((IRuntimegroupDialog)this).DialogFrame.CheckBoxState = false;
      }
    }

    /// <summary>
    /// Save Settings
    /// </summary>
    private void SaveSettings()
    {
      // save to a specific path
      if (SettingsService.SettingExists("FailsafeSettings/UserInterface/RuntimegroupDialog/AddNewAndOpen"))
      {
        // The value is written only when the setting already exists; a missing setting is never
        // created here.
        SettingsService.SetValue<bool>("FailsafeSettings/UserInterface/RuntimegroupDialog/AddNewAndOpen", ((IRuntimegroupDialog)this).DialogFrame.CheckBoxState);
      }
    }

		/// <summary>
		/// Release all resources.
		/// </summary>
		/// <param name="disposing">true if disose is called by user, false if it is called by Garbage collector auto-dispose.</param>
		protected override void Dispose(bool disposing)
    {
      try
      {
        // Settings are saved on dispose; the base dispose still runs if saving throws.
        SaveSettings();
      }
      finally
      {
        base.Dispose(disposing);
      }
    }
  }
}
