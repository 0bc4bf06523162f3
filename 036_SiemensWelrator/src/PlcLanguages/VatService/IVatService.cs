/*
 * Provides the central service for variable tables. It creates normal and virtual tables and finds
 * devices by string or controller target. It also gives the current mnemonic with its change
 * events, force and opened tables, and the debug, feedback, command and timer services.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;
using System.Collections;
using System.Globalization;
using Siemens.Welrator.Lang.VatService.Helpers.Timer;
namespace Siemens.Welrator.PlcLanguages.VatService
{
    public interface IVatService
    {
        IVarTable NewTable(ICoreObject parent, string tableName, NameObjectCollection initialArguments);
        /// <summary>
        /// Name and author are optional and are null when omitted.
        /// </summary>
        IVarTable CreateVirtualVarTable(ICoreObject controllerTarget, string tableName = null, string author = null);
        string GetLastSavedVatName();
        /// <summary>
        /// Finds a device by string; the overload below finds it by controller target.
        /// </summary>
        IVatDevice GetVatDevice(string str);
        IVatDevice GetVatDevice(ICoreObject controllerTarget);
        IList VatDevices { get; }
        event EventHandler<SettingChangedEventArgs> MnemonicChangedEventBussinessLogic;
        event EventHandler<SettingChangedEventArgs> MnemonicChangedEvent;
        Mnemonic CurrentMnemonic { get; }
        IVarTable GetForceTable(ICoreObject controllerTarget);
        IDebugService DebugService { get; }
        IFeedbackService FeedbackService { get; }
        CultureInfo CurrentProjectLanguage { get; }
        void NotifyShowPropertiesCanceledToAllOpenTables();
        bool IsAvailableFor(ICoreObject offlineControllerTarget);
        /// <summary>
        /// Returns the table opened for the given object, unlike NewTable, which creates a new one.
        /// </summary>
        IVarTable GetOpenedVarTable(ICoreObject coreObject);
        void SetAccessControl(NameObjectCollection arguments);
        ICommandProcessor CommandProcessor { get; }
        ITimerFactory TimerFactory { get; }
    }
}
