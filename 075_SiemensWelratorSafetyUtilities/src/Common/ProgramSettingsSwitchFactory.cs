namespace Siemens.Welrator.Safety.Utilities.Common
{
    using Automation.CommonServices.SettingsService;
    using Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Interface;

    /// <summary>
    /// Class <see cref="ProgramSettingsSwitchFactory"/>.
    /// </summary>
    public class ProgramSettingsSwitchFactory : AbstractFactory, IProgramSettingsSwitchFactory
    {
        /// <summary>
        /// Initializes an instance of the <see cref="ProgramSettingsSwitchFactory"/> class.
        /// </summary>
        /// <remarks>
        /// Should not be used directly. Use <see cref="IProgramSettingsSwitchFactory"/> interface instead.
        /// </remarks>
        /// <param name="serviceContainer">The service container.</param>
        public ProgramSettingsSwitchFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Creates the program settings switch.
        /// </summary>
        /// <returns>Returns the switch class.<see cref="ProgramSettingsSwitch"/>.</returns>
        public IProgramSettingsSwitch CreateProgramSettingsSwitch()
        {
            // A new switch is created on every call. Each one restores only the settings it
            // changed itself.
            return new ProgramSettingsSwitch(Resolve<ISettingsService>());
        }

        /// <summary>
        /// Registers the services which the factory builds.
        /// </summary>
        protected override void RegisterServices()
        {
            // The settings service is registered so Resolve can supply it to
            // CreateProgramSettingsSwitch.
            base.Register<ISettingsService>(Dlcs.SettingsService);
        }
    }
}
