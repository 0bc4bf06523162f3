/*
 * Commands are handled by splitting each command ID into a settings group and a value, then either
 * toggling customer-specific settings on a failsafe CPU taken from the command objects, toggling
 * or clearing persisted development settings through the XMLEncryptor singleton, or returning a
 * driver repository stream. Execute performs the change, while UpdateCommandUI fills in the text,
 * check mark and enabled flag for the same IDs, so both depend on
 * SplitCommandIdInSettingsIdAndValue parsing them the same way. OnPostAttach registers the
 * development setting service that later Resolve calls need, and OnPreDetach disposes the
 * encryptor if one exists.
 */
namespace Siemens.Welrator.Safety.FPlugin.Integration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Tfs.Utility;
    using Siemens.Welrator.Safety.FPlugin.DevSetting;
    using Siemens.Welrator.Safety.FPlugin.Files.Types;
    using Siemens.Welrator.Safety.FPlugin.Library.Data;
    using Siemens.Welrator.Safety.FPlugin.Library.Tests.Issues;
    using Siemens.Welrator.Safety.FPlugin.Validation;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Logging;
    using Siemens.Welrator.Safety.Interface.Probe;
    using Siemens.Welrator.Safety.Interface.Problem;
    using Siemens.Welrator.Safety.Pal.Meta;
    using Siemens.Welrator.Safety.Utilities;
    using Siemens.Welrator.Safety.Utilities.Common;
    using Siemens.Welrator.Safety.Utilities.DevSettings;

    public class FPlugin : AbstractDlc, ICommandTarget, IFPluginInternal
    {
        /// <summary>
        /// Removed from command IDs before splitting; Replace drops every occurrence, not only a
        /// leading one, so "S7FP.DevelopmentSettings.X" yields group "DevelopmentSettings" and
        /// value "X".
        /// </summary>
        internal const string S7FP = "S7FP.";
        private const string DisableAll = "DisableAll";
        private const string RetrieveDriverRepositoryStream = "RetrieveDriverRepositoryStream";
        private FPlugin()
        {
        }

        protected override void OnPostAttach()
        {
            // Later calls to Resolve<IFailsafeDevSetting> in IsDeveloperSettingActive and
            // SwitchTestSettingsDispatch depend on this registration having run.
            this.Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        protected override void OnPreDetach()
        {
            // Disposes the encryptor only when an instance already exists.
            if (XMLEncryptor.HasInstance)
            {
                XMLEncryptor.Instance.Dispose();
            }
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            // This check sits outside the try block, so a null command throws instead of producing
            // a Failed result.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CommandResult commandResult = new CommandResult();

            // Any exception in this block, including an Enum.Parse failure on an unknown value, is
            // turned into a Failed return code. Unknown group IDs match no case and return
            // Successful without doing anything.
            try
            {
                commandResult.ReturnCode = CommandReturnCodes.Successful;
                string id;
                string value;
                this.SplitCommandIdInSettingsIdAndValue(command.CommandID, out id, out value);

                switch (id)
                {
                    // Returns its own result and skips the one built above; an exception while
                    // getting the stream still ends in the catch and yields Failed.
                    case RetrieveDriverRepositoryStream:
                        return this.GetDriverRepositoryStream();
                    case "CustomerSpecificSettings":
                        IFCpu fCpu;
                        // When no suitable CPU is found, nothing changes and the result stays
                        // Successful.
                        if(this.TryGetFCpuFromCommand(command, out fCpu))
                        {
                            this.ExecuteCustomerSpecificCommand(value, fCpu);
                        }

                        break;

                    case "DevelopmentSettings":

                        // "DisableAll" clears all persisted development settings. Any other value
                        // must be the exact name of a DevelopmentSettings member, otherwise
                        // Enum.Parse throws and the command fails.
                        if (value.Equals(DisableAll))
                        {
                            this.DeleteSettingsFile();
                        }
                        else
                        {
                            DevelopmentSettings developmentSetting = (DevelopmentSettings)Enum.Parse(typeof(DevelopmentSettings), value);
                            this.SwitchPersistedDevelopmentSetting(developmentSetting);
                        }

                        break;
                }
            }
            catch
            {
                commandResult.ReturnCode = CommandReturnCodes.Failed;
            }

            return commandResult;
        }

        private CommandResult GetDriverRepositoryStream()
        {
            // Builds a repository update over a fresh TFS file access and hands its stream back as
            // the ReturnValue.
            IDriverBlocksBSignatureRepositoryUpdate repo = new DriverBlocksBSignatureRepositoryUpdate(TfsFileFactory.CreateTfsFileAccess());
            return new CommandResult(CommandReturnCodes.Successful) { ReturnValue = repo.GetStream() };
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NotUndoable;
        }

        /// <summary>
        /// Claims every command, so the only filtering is done by the switch statements in Execute
        /// and UpdateCommandUI.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return true;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            string id;
            string value;
            this.SplitCommandIdInSettingsIdAndValue(command.CommandID, out id, out value);
            switch (id)
            {
                case "CustomerSpecificSettings":
                    if (value.Equals(DisableAll))
                    {
                        IFCpu fCpu;
                        // The "Disable all" entry is enabled only when the command objects resolve
                        // to a suitable CPU.
                        this.UpdateCommandUiTextAndEnableFlag(updateUI, "Disable all", this.TryGetFCpuFromCommand(command, out fCpu));
                    }
                    else
                    {
                        // This parse is not guarded, so an unknown value throws out of
                        // UpdateCommandUI.
                        CustomerSpecificSettings customerSpecificSetting = (CustomerSpecificSettings)Enum.Parse(typeof(CustomerSpecificSettings), value);
                        this.UpdateCommandUiForCustomerSpecificSettings(command, customerSpecificSetting, updateUI);
                    }

                    break;
                case "DevelopmentSettings":
                    if (value.Equals(DisableAll))
                    {
                        // Always enabled, because persisted development settings are not tied to a
                        // CPU.
                        this.UpdateCommandUiTextAndEnableFlag(updateUI, "Disable all");
                    }
                    else
                    {
                        DevelopmentSettings developmentSetting = (DevelopmentSettings)Enum.Parse(typeof(DevelopmentSettings), value);
                        this.UpdateCommandUiForDeveloperSettings(developmentSetting, updateUI);
                    }

                    break;
            }


            // Returns true for every ID, including unknown ones, which leave updateUI untouched.
            return true;
        }

        /// <summary>
        /// Delegates to the encryptor singleton; the caller owns the returned IDisposable.
        /// </summary>
        public IDisposable CreateNonPersistedDevelopmentSetting(DevelopmentSettings setting, bool enable)   
        {  
            return XMLEncryptor.Instance.CreateNonPersistedDevelopmentSetting(setting, enable);   
        }

        private void UpdateCommandUiForCustomerSpecificSettings(ICommand command, CustomerSpecificSettings customerSpecificSetting, ICommandUIUpdate updateUi)
        {
            IFCpu fCpu;
            if (this.TryGetFCpuFromCommand(command, out fCpu))
            {
                // The check mark mirrors whether the CPU's storage currently holds the setting.
                updateUi.Checked = fCpu.CustomerSpecificSettingsStorage.HasCustomerSpecificSetting(customerSpecificSetting);
                this.UpdateCommandUiTextAndEnableFlag(updateUi, customerSpecificSetting.ToString());
            }
            else
            {
                // Without a suitable CPU, the entry still shows the setting name but is disabled.
                this.UpdateCommandUiTextAndEnableFlag(updateUi, customerSpecificSetting.ToString(), false);
            }
        }

        private void UpdateCommandUiForDeveloperSettings(DevelopmentSettings developmentSetting, ICommandUIUpdate updateUi)
        {
            // Reads the state through the registered IFailsafeDevSetting service rather than the
            // encryptor, so the check mark reflects whatever that service reports.
            bool setting = this.IsDeveloperSettingActive(developmentSetting);
            updateUi.Checked = setting;
            this.UpdateCommandUiTextAndEnableFlag(updateUi, developmentSetting.ToString());
        }

        private void UpdateCommandUiTextAndEnableFlag(ICommandUIUpdate updateUI, string text, bool enable = true)
        {
            // The explicit cast turns the plain string into the MultiLanguageString the UI
            // expects.
            updateUI.Text = (MultiLanguageString)text;
            updateUI.Enabled = enable;
        }

        private void DeleteSettingsFile()
        {
            XMLEncryptor.Instance.ClearPersistedDevelopmentSettings(true);
        }

        private bool IsDeveloperSettingActive(DevelopmentSettings settings)
        {
            return this.Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(settings);
        }

        private void SwitchPersistedDevelopmentSetting(DevelopmentSettings developmentSettings)
        {
            // The persisted value is switched first and then forwarded to the test dispatch, so
            // both see the same toggle.
            XMLEncryptor.Instance.SwitchPersistedDevelopmentSetting(developmentSettings, true);
            this.SwitchTestSettingsDispatch(developmentSettings);
        }
        
        /// <summary>
        /// The resolved service is only optionally a test dispatch; if it does not implement
        /// ITestDevSettingsDispatch, the null-conditional call does nothing.
        /// </summary>
        private void SwitchTestSettingsDispatch(DevelopmentSettings developmentSettings)
        {
           (this.Resolve<IFailsafeDevSetting>() as ITestDevSettingsDispatch)?.SwitchDevelopmentSetting(developmentSettings);
        }

        private void ExecuteCustomerSpecificCommand(string customerSpecificSettingsCommandId, IFCpu fCpu)
        {
            // "DisableAll" clears each setting currently held in the CPU's storage.
            if (customerSpecificSettingsCommandId.Equals(DisableAll))
            {
                foreach (CustomerSpecificSettings setting in fCpu.CustomerSpecificSettingsStorage.CustomerSpecificSettings)
                {
                    fCpu.CustomerSpecificSettingsStorage.ClearCustomerSpecificSetting(setting);
                }
            }
            else
            {
                CustomerSpecificSettings customerSpecificSetting = (CustomerSpecificSettings)Enum.Parse(typeof(CustomerSpecificSettings), customerSpecificSettingsCommandId);

                // Works as a toggle: the setting is set when it is absent and cleared when it is
                // present, so two executions restore the starting state.
                if (!fCpu.CustomerSpecificSettingsStorage.HasCustomerSpecificSetting(customerSpecificSetting))
                {
                    fCpu.CustomerSpecificSettingsStorage.SetCustomerSpecificSetting(customerSpecificSetting);
                }
                else
                {
                    fCpu.CustomerSpecificSettingsStorage.ClearCustomerSpecificSetting(customerSpecificSetting);
                }
            }
        }

        private bool TryGetFCpuFromCommand(ICommand command, out IFCpu fCpu)
        {
            fCpu = null;
            // Only ICoreObject command objects are considered; an empty list short-circuits before
            // validation runs.
            var obj = command.CommandObjects.OfType<ICoreObject>().ToList();
            IEnumerable<IFCpu> fCpus;
            if (obj.Any() && Invocation.MethodInvocation.AreCommandObjectsValid(obj, this.FailsafeObjectFactory, out fCpus, true))
            {
                // Takes the first validated CPU whose type information is Plus or Classic; when
                // none qualifies, fCpu stays null and the method returns false.
                fCpu = fCpus.FirstOrDefault(cpu => cpu.TypeInformation.IsPlus || cpu.TypeInformation.IsClassic);
            }
            return fCpu != null;
        }

        private void SplitCommandIdInSettingsIdAndValue(string commandId, out string id, out string value)
        {
            // For example, "S7FP.CustomerSpecificSettings.DisableAll" splits into
            // "CustomerSpecificSettings" and "DisableAll".
            string[] settingIdAndValue = commandId.Replace(S7FP, string.Empty).Split('.');
            // The group is the first segment; with more than two segments, the middle ones are
            // dropped because the value is taken from the last.
            id = settingIdAndValue.First();
            // When there is only one segment, the value is empty and matches neither "DisableAll"
            // nor an enum name.
            value = settingIdAndValue.Length > 1 ? settingIdAndValue.Last() : string.Empty;
        }
    }
}
