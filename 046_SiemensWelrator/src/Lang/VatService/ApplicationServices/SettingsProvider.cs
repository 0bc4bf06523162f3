/*
 * Reads the current GUI language and the mnemonic from a settings service and forwards changes of
 * the mnemonic setting to two events. The mnemonic is cached in m_CurrentMnemonic. The getter
 * fills the cache from the settings store while it still holds Mnemonic.Default, and the change
 * handler overwrites it. The class is subscribed to the settings service only while at least one
 * of the two events has a handler, which m_HasSignedInMnemonicChangedEvent tracks. For that reason
 * each add and remove accessor calls the sign-in or sign-out helper after changing its delegate
 * list.
 */
using System;
using System.Globalization;

using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.VatService.ApplicationServices
{
    internal class SettingsProvider : ISettingsProvider
    {
        private const string CurrentGuiLanguageAccessPath = "_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE";
        private const string MnemonicAccessPath = "General/Application/Mnemonic";

        private ISettingsService SettingsService
        { get; }

        public SettingsProvider(ISettingsService settingsService)
        {
            if (settingsService == null)
            {
                throw new ArgumentNullException("settingsService");
            }

            SettingsService = settingsService;
        }

        public CultureInfo CurrentGuiLanguage
        {
            get
            {
                if (SettingsService == null)
                {
                    return CultureInfo.InvariantCulture;
                }

                // The stored value must be a culture name that CultureInfo accepts, otherwise the
                // constructor throws.
                return new CultureInfo(SettingsService.GetValue<string>(CurrentGuiLanguageAccessPath));
            }
        }

        /// <summary>
        /// True while OnMnemonicChangedEventHandler is registered with the settings service, which
        /// keeps it from being registered twice.
        /// </summary>
        private bool m_HasSignedInMnemonicChangedEvent;

        /// <summary>
        /// Mnemonic.Default also means "not loaded yet" for the getter below.
        /// </summary>
        private Mnemonic m_CurrentMnemonic;

        public Mnemonic CurrentMnemonic
        {
            get
            {
                if (SettingsService == null)
                {
                    return Mnemonic.Default;
                }

                // While the setting itself holds the default value, the store is read again on
                // every call, because the cache cannot tell that value apart from "not loaded".
                if (m_CurrentMnemonic == Mnemonic.Default)
                {
                    int iMnemonic = SettingsService.GetValue<int>(MnemonicAccessPath);
                    // The setting is stored as an int and cast to Mnemonic.
                    m_CurrentMnemonic = (Mnemonic)iMnemonic;
                }

                return m_CurrentMnemonic;
            }
        }

        /// <summary>
        /// Mnemonic changed event reserved for the business logic. This event is
        /// triggered before the normal PC-Station.Mnemonic changed event. This ensures
        /// that the business logic knows about the changed mnemonic before the
        /// "normal" event handlers are called from outside.
        /// </summary>
        public event EventHandler<SettingChangedEventArgs> MnemonicChangedEventBussinessLogic
        {
            add
            {
                m_MnemonicChangedEventBussinessLogic += value;
                // Runs after the delegate is added, so the registration check already sees the new
                // handler.
                SignInMnemonicChangedEvent();
            }
            remove
            {
                m_MnemonicChangedEventBussinessLogic -= value;
                // Runs after removal, so the service subscription is dropped only when the last
                // handler of both events is gone.
                SignOutMnemonicChangedEvent();
            }
        }

        /// <summary>
        /// Normal setting changed event (without ensured delivery order as "MnemonicChangedEventBussinessLogic"-event).
        /// </summary>
        public event EventHandler<SettingChangedEventArgs> MnemonicChangedEvent
        {
            add
            {
                m_MnemonicChangedEvent += value;
                SignInMnemonicChangedEvent();
            }
            remove
            {
                m_MnemonicChangedEvent -= value;
                SignOutMnemonicChangedEvent();
            }
        }

        private event EventHandler<SettingChangedEventArgs> m_MnemonicChangedEventBussinessLogic;
        private event EventHandler<SettingChangedEventArgs> m_MnemonicChangedEvent;

        /// <summary>
        /// Receives changes of the mnemonic setting from the settings service and ignores calls
        /// with a null sender or null arguments.
        /// </summary>
        private void OnMnemonicChangedEventHandler(object sender, SettingChangedEventArgs e)
        {
            if ((sender == null) || (e == null))
            {
                return;
            }

            SettingState newMnemonicState = e.NewState;
            Mnemonic mnemonic = (Mnemonic)newMnemonicState.GetValue<int>();
            // Only a real change raises the events. If the cache already holds the new value, for
            // example because the getter has just read it, nothing is forwarded.
            if (mnemonic != m_CurrentMnemonic)
            {
                // The cache is updated before either event fires, so handlers that read
                // CurrentMnemonic see the new value.
                this.m_CurrentMnemonic = mnemonic;
                // Business logic handlers always run before the normal handlers, which gives the
                // delivery order described on MnemonicChangedEventBussinessLogic.
                m_MnemonicChangedEventBussinessLogic?.Invoke(sender, e);
                m_MnemonicChangedEvent?.Invoke(sender, e);
            }
        }

        private void SignInMnemonicChangedEvent()
        {
            if (SettingsService != null)
            {
                if (!m_HasSignedInMnemonicChangedEvent)
                {
                    // The subscription is made only when a listener exists, so it stays tied to
                    // actual handlers.
                    if (SomebodyIsRegisteredForMnemonicChangedEvent())
                    {
                        SettingsService.AddSettingChangedEventHandler(MnemonicAccessPath, OnMnemonicChangedEventHandler);
                        m_HasSignedInMnemonicChangedEvent = true;
                    }
                }
            }
        }

        private void SignOutMnemonicChangedEvent()
        {
            if (SettingsService != null)
            {
                // Unsubscribes only if a subscription exists and neither event has a handler left.
                if (m_HasSignedInMnemonicChangedEvent
                    && !SomebodyIsRegisteredForMnemonicChangedEvent())
                {
                    SettingsService.RemoveSettingChangedEventHandler(MnemonicAccessPath, OnMnemonicChangedEventHandler);
                    m_HasSignedInMnemonicChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Both events share one service subscription, so either one having handlers keeps it
        /// alive.
        /// </summary>
        private bool SomebodyIsRegisteredForMnemonicChangedEvent()
        {
            return (m_MnemonicChangedEventBussinessLogic != null)
                   || (m_MnemonicChangedEvent != null);
        }
    }
}
