namespace Siemens.Welrator.Safety.Utilities.Common
{
    using System;

    /// <summary>
    /// Creates IDevelopmentSettingSwitch for tempory setting of development settings.
    /// </summary>
    public interface IDevelopmentSettingSwitchFactory
    {
        /// <summary>
        /// Creates a new instance of IDevelopmentSettingSwitch.
        /// </summary>
        /// <returns>The newly created switch.</returns>
        IDevelopmentSettingSwitch CreateDevelopmentSettingSwitcher();

        /// <summary>
        /// Creates a switch that sets a value through the given getter and setter, presumably
        /// restoring the previous value on dispose.
        /// </summary>
        IFunctionSwitch<T> CreateFunctionSwitch<T>();
    }

    public interface IFPluginInternal
    {
        /// <summary>
        /// The returned disposable ends the non-persisted setting change when it is disposed.
        /// </summary>
        IDisposable CreateNonPersistedDevelopmentSetting(Siemens.Welrator.Safety.Interface.DevelopmentSettings setting, bool enable);
    }

    public interface IFunctionSwitch<T> : IDisposable
    {
        IFunctionSwitch<T> ChangeFunction(Func<T> getFunction, Action<T> setFunction, T valueToSet);
    }
}
