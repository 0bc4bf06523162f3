/*
 * Runs the PLC security wizard as a framework command for a CPU or for a module whose controller
 * can be resolved. IsResponsible and GetController turn the command's first object into a
 * controller, and Execute proceeds only when that controller supports the master secret. Execute
 * then checks the persisted "do not show" setting or a PVC trigger argument and builds pages from
 * page-factory DLCs chosen by the controller's features. It shows the pages in a modal wizard and
 * reports the button pressed to the event source. Finally it writes the checkbox state back to the
 * setting. Attach must run before Execute, because it loads the settings service that the setting
 * checks use.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.CommandTarget
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.SettingsService;
    using Siemens.Automation.FrameApplication.WizardDialog;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Roles;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry.Interfaces;

    /// <summary>
    /// The 'ICommandTarget' implementation for the security wizard.
    /// </summary>
    internal class OmsSecurityWizardCommandTarget : DlcBase, ICommandTarget
    {
      #region Constants

      /// <summary>
      /// Key of the boolean setting behind the wizard's "do not show" checkbox; true suppresses the
      /// wizard unless it is triggered from PVC.
      /// </summary>
      private const string WizardSettingsId = @"Hwcn/PlcSecurityViewsSettings/Checkbox/DoNotShowPlcSecurityWizard";
      private const string AssemblyName = "Siemens.Simatic.Hwcn.XddBusinessLogic";
      private const string ResourceFileName = "Siemens.Simatic.HwConfiguration.XddBusinessLogic.SecurityWizard.SecurityWizardResources";
      private const string WizardCheckboxResourceName = "WizardDonotShowCheckbox";
      private const string WizardHeaderTextResourceName = "WizardHeaderText";
      private const string SettingsServiceId = "Siemens.Automation.CommonServices.SettingsService";
      /// <summary>
      /// Returned when the wizard is closed in any way other than Finish, so callers can tell this
      /// outcome apart from NoSuccess (wizard not shown) and Successful.
      /// </summary>
      private const CommandReturnCodes WizardNotFinishedReturnCode = (CommandReturnCodes)7;

      #endregion

      #region Variables
      /// <summary>
      /// Supplies the CPU checks, controller lookup and master-secret support check behind
      /// responsibility and controller resolution.
      /// </summary>
      private readonly ISecurityWizardRole m_WizardRole;
      private readonly ISecurityWizardButtonEventSource m_SecurityWizardButtonEventSource;
      /// <summary>
      /// Null until Attach loads it; every setting read and write goes through it.
      /// </summary>
      private ISettingsService m_SettingsService;
      #endregion

      #region Construction

      /// <inheritdoc/>
      internal OmsSecurityWizardCommandTarget()
      {
        this.m_WizardRole = new SecurityWizardRole();
        this.m_SecurityWizardButtonEventSource = SecurityWizardButtonEventSource.Logger;
      }

      /// <summary>
      /// Constructor supposed to be used by tests only.
      /// </summary>
      internal OmsSecurityWizardCommandTarget(ISecurityWizardRole wizardRole, ISecurityWizardButtonEventSource securityWizardButtonEventSource)
      {
        this.m_WizardRole = wizardRole;
        this.m_SecurityWizardButtonEventSource = securityWizardButtonEventSource;
      }

      #endregion

      #region Interface ICommandTarget
      bool ICommandTarget.IsResponsible(ICommand command)
      {
        return this.IsResponsible(command);
      }

      bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
      {
        if (command == null)
        {
          throw new ArgumentNullException("command");
        }

        if (updateUi == null)
        {
          throw new ArgumentNullException("updateUi");
        }

        // The command is enabled whenever this target is responsible; the "do not show" setting
        // plays no part here.
        if (!this.IsResponsible(command))
        {
          return false;
        }

        updateUi.Enabled = true;
        return true;
      }

      CommandResult ICommandTarget.Execute(ICommand command)
      {
        if (command == null)
        {
          throw new ArgumentNullException("command");
        }

        // IsResponsible runs first, so later lines can rely on the ID matching and on a resolvable
        // controller. A suppressed wizard also gives NoSuccess.
        if ((!this.IsResponsible(command)) || this.CanShowWizard(command.Arguments) == false)
        {
          return new CommandResult(CommandReturnCodes.NoSuccess);
        }

        // Non-null here, because IsResponsible already resolved a controller from this same
        // object.
        ICoreObject controller = this.GetController(command.CommandObjects[0] as ICoreObject);

        List<IWizardPage> wizardPages = null;
        // Pages are built only for a writable controller; a read-only one leaves the list null and
        // ends in NoSuccess below.
        if (controller.IsReadOnly != true)
        {
          wizardPages = this.GetSecurityWizardPages(controller);
        }

        // Also covers the empty list that GetSecurityWizardPages returns when any page-factory DLC
        // cannot be resolved.
        if (wizardPages == null || wizardPages.Any() == false)
        {
          return new CommandResult(CommandReturnCodes.NoSuccess);
        }

        IWizardFactory factory = WorkingContext.DlcResolver.Get<IWizardFactory>();

        // Blocks until the modal wizard closes.
        IWizardResult result = this.ShowWizard(wizardPages, factory);

        // Any non-Finish result, such as Cancel, still reports the checkbox and saves it before
        // returning the not-finished code.
        if (result.ResultType != WizardResultType.Finish)
        {
          if (result.ResultType == WizardResultType.Cancel)
          {
            this.m_SecurityWizardButtonEventSource.SecurityWizardCancelButtonClicked();
          }

          if (result.IsCheckBoxChecked == true)
          {
            this.m_SecurityWizardButtonEventSource.SecurityWizardDoNotShowButtonClicked();
          }

          // The checkbox choice is saved even when the user cancels.
          this.SetWizardSettings(result.IsCheckBoxChecked);

          return new CommandResult(WizardNotFinishedReturnCode);
        }

        // Only a Finish result reaches this point, so the finish event is always raised here.
        if (result.ResultType == WizardResultType.Finish)
        {
          this.m_SecurityWizardButtonEventSource.SecurityWizardFinishButtonClicked();
        }

        if (result.IsCheckBoxChecked == true)
        {
          this.m_SecurityWizardButtonEventSource.SecurityWizardDoNotShowButtonClicked();
        }

        this.SetWizardSettings(result.IsCheckBoxChecked);

        return new CommandResult(CommandReturnCodes.Successful);
      }

      TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
      {
        return TargetUndoBehavior.NoUndoTarget;
      }

      string ICommandTarget.CreateMacro(ICommand command)
      {
        return null;
      }

      void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
      {
        // The out parameters are assigned before the null check so that every path leaves them
        // set; a non-matching command gets empty descriptions.
        simpleDescription = string.Empty;
        detailedDescription = string.Empty;
        tooltipText = string.Empty;

        if (command == null)
        {
          return;
        }

        if (command.CommandID.Equals(this.ClassName, StringComparison.OrdinalIgnoreCase))
        {
          simpleDescription = SecurityWizardResources.ModifyPlcSecuritySettings;
        }
      }

      #endregion

      /// <summary>
      /// Reads CommandObjects[0] without a length check only once the command ID matches, so
      /// other commands return false whatever objects they carry.
      /// </summary>
      private bool IsResponsible(ICommand command)
      {
        if (!command.CommandID.Equals(this.ClassName, StringComparison.OrdinalIgnoreCase))
        {
          return false;
        }

        ICoreObject coreObject = command.CommandObjects[0] as ICoreObject;
        ICoreObject controller = this.GetController(coreObject);

        // A controller counts only if the role reports master-secret support for it; a null
        // controller returns false before the role is asked.
        return controller != null
          && command.CommandID.Equals(this.ClassName, StringComparison.OrdinalIgnoreCase)
          && this.m_WizardRole.GetIsMasterSecretSupported(controller);
      }

      /// <summary>
      /// Returns the object itself when it is a CPU, or the controller the role resolves for a
      /// security-wizard-capable module. Any other object gives null.
      /// </summary>
      private ICoreObject GetController(ICoreObject coreObject)
      {
        ICoreObject controller = null;

        if (this.m_WizardRole.IsCpu(coreObject))
        {
          controller = coreObject;
        }
        else if (this.m_WizardRole.GetIsSecurityWizardSupported(coreObject))
        {
          controller = this.m_WizardRole.GetController(coreObject);
        }

        return controller;
      }

      private IWizardResult ShowWizard(IEnumerable<IWizardPage> wizardPages, IWizardFactory wizardFactory)
      {
        // The checkbox starts in the current persisted state, so a user who suppressed the wizard
        // sees it ticked when PVC opens it.
        WizardInitializationContext wizardInitializationContext = new WizardInitializationContext(
                                                                      this.CreateResourceBased(WizardHeaderTextResourceName),
                                                                      wizardPages,
                                                                      new CheckBoxInitialization(this.CreateResourceBased(WizardCheckboxResourceName), true, this.GetWizardSettings()));

        return wizardFactory.Create(wizardInitializationContext).ShowModalDialog();
      }

      private List<IWizardPage> GetSecurityWizardPages(ICoreObject plc)
      {
        List<ISecurityWizardPageFactory> factories = new List<ISecurityWizardPageFactory>();
        string[] dlcsToConsider;

        // UMC support is tested first and wins over UMAC. Within UMAC, admin setup support selects
        // the S71200 list. Anything else gets the default list.
        if (SecurityWizardHelper.IsUmcModeFeatureSupported(plc))
        {
          dlcsToConsider = SecurityWizardConstants.UmacUmcSeverDlcs;
        }
        else if (SecurityWizardHelper.IsUmacModeFeatureSupported(plc, WorkingContext.DlcResolver.Get<IAccessControlConfigurationDataAccessFactory>()))
        {
          if (SecurityWizardHelper.IsAdminSetUpFeatureSupported(plc))
          {
            dlcsToConsider = SecurityWizardConstants.S71200Dlcs;
          }
          else
          {
            dlcsToConsider = SecurityWizardConstants.UmacDlcs;
          }
        }
        else
        {
          dlcsToConsider = SecurityWizardConstants.SecurityWizardDlcs;
        }

        foreach (string dlc in dlcsToConsider)
        {
          factories.Add(WorkingContext.DlcResolver.Get<ISecurityWizardPageFactory>(dlc));
        }

        // All or nothing: if any one factory DLC is missing, no pages are shown.
        if (factories.Contains(null))
        {
          return new List<IWizardPage>(0);
        }

        // Pages come out in ascending Position order whatever the order of the DLC list, for
        // example 5 before 7.
        return factories.Select(x => x.CreateSecurityWizardPage(plc)).OrderBy(x => x.Position).ToList<IWizardPage>();
      }

      private bool CanShowWizard(NameObjectCollection arguments)
      {
        // Example: with the setting true and no TriggeredFromPVC argument, the wizard is not
        // shown. With the argument set to true, it is shown anyway.
        return this.GetWizardSettings() == false || this.IsTriggeredFromPvc(arguments) == true;
      }

      private bool GetWizardSettings()
      {
        // A setting that does not exist reads as false, so the wizard is shown.
        return this.m_SettingsService.SettingExists(WizardSettingsId) && this.m_SettingsService.GetValue<bool>(WizardSettingsId);
      }

      private bool IsTriggeredFromPvc(NameObjectCollection arguments)
      {
        // Only a boxed bool true counts; a missing or non-bool argument reads as false.
        return arguments["TriggeredFromPVC"] is bool && (bool)arguments["TriggeredFromPVC"];
      }

      private void SetWizardSettings(bool settingsValue)
      {
        // Existing settings only are updated. When the key does not exist, the checkbox choice is
        // not stored.
        if (this.m_SettingsService.SettingExists(WizardSettingsId))
        {
          this.m_SettingsService.SetValue<bool>(WizardSettingsId, settingsValue);
        }
      }

      private MultilingualText CreateResourceBased(string resourceId)
      {
        return MultilingualTextFactory.CreateResourceBased(resourceId, AssemblyName, ResourceFileName);
      }

      /// <inheritdoc/>
      public override IDlc Clone(IWorkingContext workingContext)
      {
        // The clone uses the default constructor, so roles or event sources injected through the
        // test constructor are not carried over.
        return new OmsSecurityWizardCommandTarget();
      }

      /// <inheritdoc/>
      public override bool Attach(IWorkingContext workingContext)
      {
        if (workingContext == null)
        {
          throw new ArgumentNullException("workingContext");
        }

        base.Attach(workingContext);

        // The second argument is passed as true. If the loaded DLC is not an ISettingsService, the
        // field stays null.
        this.m_SettingsService = WorkingContext.DlcManager.Load(SettingsServiceId, true) as ISettingsService;

        return true;
      }
    }
}
