using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.UI.Clipboard
{
    /// <summary>
    /// The "Name" cell of the F-communications grid's empty row: it shows no name, and a name typed
    /// into it creates a new link on the row's F-CPU through the create command (undoable), with the
    /// direction and timeout the communication grid's settings hold and a new GUID. The link service
    /// makes the name unique; the grid gets the new row from the create notification, and this cell
    /// stays empty. Like the other communication cells it is read-only while the F-CPU does not
    /// support F-communication.
    /// </summary>
    internal class EmptyRowPropertyAdapter : CommunicationAdapterBase
    {
        private readonly ISafetyView m_SafetyView;

        /// <summary>
        /// Takes the view the grid's browsing support serves (its F-CPU is the row's F-CPU).
        /// </summary>
        public EmptyRowPropertyAdapter(ISafetyView safetyView)
            : base(typeof(string), "Name", safetyView?.FCpu.ValueOrThrow<IFCpu>())
        {
            m_SafetyView = safetyView;
        }

        public override object PropertyValue
        {
            get { return string.Empty; }
            set
            {
                // An empty or blank entry leaves the row as it is.
                var name = (value as string)?.TrimEnd();
                if (!string.IsNullOrEmpty(name) && !ReadOnly)
                    ExecuteCreateCommand(name);
                OnPropertyChanged(new PropertyAdapterUpdateEventArgs { PropertyChangedReason = PropertyChangedReason.All });
            }
        }

        private void ExecuteCreateCommand(string name)
        {
            var safetyView = m_SafetyView;
            ICommandProcessor commandProcessor = safetyView.CommandProcessor;
            ICommand createCommand = commandProcessor.CreateCommand("S7FP.CreateCommunication");
            createCommand.Arguments["FCpu"] = safetyView.FCpu.ValueOrThrow<IFCpu>();
            createCommand.Arguments["CommunicationName"] = name;
            createCommand.Arguments["CommunicationDirection"] = GetDefaultDirection(safetyView.SettingsService);
            createCommand.Arguments["CommunicationTimeout"] = ReadSetting<int>(safetyView.SettingsService, Constant.Settings.CommunicationGrid.DefaultTimeout);
            // No UDT yet: the UDT cell reports the missing type until one is chosen.
            createCommand.Arguments["CommunicationUdtName"] = string.Empty;
            createCommand.Arguments["CommunicationGuid"] = Guid.NewGuid();
            commandProcessor.Execute(createCommand);
        }

        /// <summary>
        /// The setting names the direction (Send or Receive); a new link sends unless it says
        /// otherwise.
        /// </summary>
        private static Direction GetDefaultDirection(ISettingsService settingsService)
        {
            Direction direction;
            var setting = ReadSetting<string>(settingsService, Constant.Settings.CommunicationGrid.SendOrReceive);
            return setting != null && Enum.TryParse(setting, true, out direction) ? direction : Direction.Send;
        }

        private static T ReadSetting<T>(ISettingsService settingsService, string settingPath)
        {
            return settingsService.SettingExists(settingPath)
                ? settingsService.GetValue<T>(settingPath)
                : settingsService.GetDefaultValue<T>(settingPath);
        }
    }
}
