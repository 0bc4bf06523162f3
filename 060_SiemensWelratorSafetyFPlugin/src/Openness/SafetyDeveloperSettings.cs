namespace Siemens.Welrator.Safety.FPlugin.Openness
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.Basics;
    using Automation.Basics.Browsing;
    using Automation.Basics.DataBinding;
    using Automation.CommonServices.SettingsService;
    using Automation.ObjectFrame;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.PLInternal;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Openness.Browsable;
    using Siemens.Welrator.Safety.Openness.PropertyAdapter;
    using Siemens.Welrator.Safety.Utilities.Runtime;

    /// <summary>
    /// browsable for safty-developer-settings
    /// </summary>
    internal class SafetyDeveloperSettings : BaseOpennessPropertyContainer
    {
        /// <summary>
        /// project
        /// </summary>
        private readonly ICoreObject m_Project;
        /// <summary>
        /// settings-service
        /// </summary>
        private readonly ISettingsService m_SettingsService;
        /// <summary>
        /// the failsafe object factory
        /// </summary>
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyDeveloperSettings"/> class.
        /// </summary>
        /// <param name="parent">The parent browsable.</param>
        /// <param name="project">The project.</param>
        /// <param name="failsafeObjectFactory">the failsafe object factory</param>
        /// <param name="settingsService">settings-service</param>
        /// <param name="workingContext">working-context</param>
        /// <exception cref="System.ArgumentNullException">
        /// project
        /// or
        /// failsafeObjectFactory
        /// or
        /// settingsService
        /// </exception>
        public SafetyDeveloperSettings(
            IBrowsable parent,
            ICoreObject project,
            IFailsafeObjectFactory failsafeObjectFactory,
            ISettingsService settingsService,
            IWorkingContext workingContext)
            : base(parent, workingContext, GetSupportedProperties())
        {
            // All three dependencies are checked here because later calls dereference them; parent
            // and workingContext are passed to the base unchecked.
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            if (settingsService == null)
            {
                throw new ArgumentNullException("settingsService");
            }

            this.m_Project = project;
            this.m_SettingsService = settingsService;
            this.m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Gets the supported properties.
        /// </summary>
        /// <returns>all supported properties</returns>
        private static IEnumerable<string> GetSupportedProperties()
        {
            // These names must match the case labels in OnGetPropertyAdapter exactly, or the
            // property is advertised but yields no adapter.
            yield return "Siemens.Welrator.Safety.FPlugin.Openness.PropertyAdapter.SafetyDeveloperSettings.Unveiled";
            yield return "Siemens.Welrator.Safety.FPlugin.Openness.PropertyAdapter.SafetyDeveloperSettings.FailsafeLibraryWriterMode";
        }

        /// <summary>
        /// Called when property-adapters are queried.
        /// </summary>
        /// <param name="name">Query name</param>
        /// <returns>query-result</returns>
        protected override IPropertyAdapter OnGetPropertyAdapter(string name)
        {
            // An unknown name returns null instead of throwing.
            IPropertyAdapter result = null;
            switch (name)
            {
                case "Siemens.Welrator.Safety.FPlugin.Openness.PropertyAdapter.SafetyDeveloperSettings.Unveiled":
                    result = new GenericOpennessPropertyAdapter<bool>(
                        this,
                        name,
                        () => this.GetUnveiledMode(),
                        value => this.SetUnveiledMode(value));

                    break;
                case "Siemens.Welrator.Safety.FPlugin.Openness.PropertyAdapter.SafetyDeveloperSettings.FailsafeLibraryWriterMode":
                    result = new GenericOpennessPropertyAdapter<bool>(
                        this,
                        name,
                        () => this.GetFailsafeLibraryWriterMode(),
                        value => this.SetFailsafeLibraryWriterMode(value));

                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the F cpu.
        /// </summary>
        /// <returns>
        /// the f-cpu
        /// </returns>
        public override IFCpu GetFCpu()
        {
            // GetFCpus builds a new list on every call, so each access rescans the project.
            IEnumerable<IFCpu> cpus = this.GetFCpus();

            if (!cpus.Any())
            {
                // A project without an F-CPU cannot host these settings, so a recoverable error is
                // raised instead of returning null.
                throw new RecoverableException(string.Format("The project {0} contains no FCpu, hence setting properties of SafetyDeveloperSettings is not supported", this.m_Project));
            }

            // With several F-CPUs, only the first one found is used.
            return cpus.First();
        }

        /// <summary>
        /// Gets the f cpu.
        /// </summary>
        /// <param name="plcName">Name of the PLC.</param>
        /// <returns>The f-cpu with the given name, or null if there is none.</returns>
        internal IFCpu GetFCpu(string plcName)
        {
            // Name comparison is case-sensitive and returns null when no CPU matches, which
            // callers turn into a failure result.
            return this.GetFCpus().FirstOrDefault(c => c.Name.Equals(plcName));
        }

        /// <summary>
        /// Gets all f-cpus.
        /// </summary>
        /// <returns>all cpus</returns>
        private IEnumerable<IFCpu> GetFCpus()
        {
            List<IFCpu> cpus = new List<IFCpu>();
            // Only controller target data objects the factory accepts as F-CPUs are kept; others
            // are skipped silently.
            foreach (ICoreObject candiate in ModelUtilities.GetObjectsOfType(this.m_Project.Persistence, typeof(HwConfiguration.Model.S7ControllerTargetData)))
            {
                IFCpu cpu;
                if (this.m_FailsafeObjectFactory.TryCreate(candiate, out cpu))
                {
                    cpus.Add(cpu);
                }
            }

            return cpus;
        }

        /// <summary>
        /// Sets the failsafe library writer mode.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> the ugly failsafe-library-writer mode is activated.</param>
        private void SetFailsafeLibraryWriterMode(bool enable)
        {
            LibrarySettingsSwitch.SwitchLibrarySettingsTo(enable, this.m_SettingsService);
        }

        /// <summary>
        /// Sets the unveiled mode.
        /// </summary>
        /// <param name="value">if set to <c>true</c> the unveiled mode is set, else if set to <c>fasle</c> the normal mode is set.</param>
        private void SetUnveiledMode(bool value)
        {
            // This is a static flag, so it affects every project in the process, not just this
            // one.
            VersionInfo.Unveiled = value;
        }

        /// <summary>
        /// Gets a value indicating whether the failsafe library writer mode is enabled.
        /// </summary>
        /// <returns>True, if the failsafe library writer mode is enabled, else false.</returns>
        private bool GetFailsafeLibraryWriterMode()
        {
            // The getter reads a different global flag than the one the setter switches, so it
            // only mirrors the mode if the switch sets that flag.
            return GlobalContext.DisableBlockInterfaceContextValidation;
        }

        /// <summary>
        /// Gets a value indicating whether the unveiled mode is activated.
        /// </summary>
        /// <returns>True, if the unveiled mode is activated, else false.</returns>
        private bool GetUnveiledMode()
        {
            return VersionInfo.Unveiled;
        }
    }
}
