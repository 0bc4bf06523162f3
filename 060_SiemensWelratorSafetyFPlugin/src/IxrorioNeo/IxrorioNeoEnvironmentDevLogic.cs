namespace Siemens.Welrator.Safety.FPlugin.IxrorioNeo
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.HwConfiguration.FHwcn.IxrorioNeo;
    using Siemens.Welrator.Safety.Interface;

    /// <summary>
    /// Dev-logic for information about IxrorioNeo environment.
    /// </summary>
    internal class IxrorioNeoEnvironmentDevLogic : AbstractDlc, IIxrorioNeoEnvironment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IxrorioNeoEnvironmentDevLogic"/> class.
        /// </summary>
        private IxrorioNeoEnvironmentDevLogic()
            : base()
        {
        }

        /// <summary>
        /// Called after attaching.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Registration must happen after attach so IsActive can resolve the dev-setting
            // dispatcher.
            this.Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        /// <summary>
        /// Determines whether this instance is active.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>True if IxrorioNeo is active.</returns>
        public bool IsActive(IWorkingContext workingContext)
        {
            // Without a working context the environment is reported inactive rather than raising
            // an error.
            if (workingContext == null)
            {
                return false;
            }

            // The IxrorioNeo state is read from the IXRORIO7UseOpbf developer setting, not from the
            // context passed in.
            return this.Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.IXRORIO7UseOpbf);
        }
    }
}
