/*
 * Gives read access to the current GUI language and mnemonic, and declares two events for mnemonic
 * changes.
 */
using System;
using System.Globalization;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.VatService.ApplicationServices
{
    internal interface ISettingsProvider
    {
        CultureInfo CurrentGuiLanguage { get; }

        Mnemonic CurrentMnemonic { get; }

        /// <summary>
        /// The interface sets no order between the two mnemonic events, so a subscriber should not
        /// rely on one firing first.
        /// </summary>
        event EventHandler<SettingChangedEventArgs> MnemonicChangedEventBussinessLogic;

        event EventHandler<SettingChangedEventArgs> MnemonicChangedEvent;
    }
}
