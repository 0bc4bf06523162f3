namespace Siemens.Welrator.Safety.FPlugin.Openness
{
    using System.Collections;
    using System.Collections.Generic;
    using Automation.Basics;
    using Automation.Basics.Browsing;
    using Automation.CommonServices.SettingsService;
    using Automation.UserProjectManagement.BL.PrimaryProject;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Openness.Service;

    /// <summary>
    /// Service loader for safety developer settings
    /// </summary>
    internal class SafetyDeveloperSettingsLoader : BaseOpennessServiceLoader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyDeveloperSettingsLoader"/> class.
        /// </summary>
        private SafetyDeveloperSettingsLoader()
            : base()
        {
        }

        /// <summary>
        /// Called after attaching.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Base registrations must run first so the resolvers added below extend them.
            base.OnPostAttach();

            this.Register<IPrimaryProjectManager>(Dlcs.ProjectManager);
            this.Register<ISettingsService>(Dlcs.SettingsService);
        }

        /// <summary>
        /// Gets the name of the relation.
        /// </summary>
        /// <value>The name of the relation.</value>
        protected override string RelationName
        {
            get { return "Siemens.Welrator.Safety.FPlugin.Openness.Relations.SafetyDeveloperSettings"; }
        }

        /// <summary>
        /// This method has to be implemented by the deriving class.
        /// </summary>
        /// <param name="parent">The parent browsable.</param>
        /// <param name="collectionBehavior">The collection behavior.</param>
        /// <returns>Returns the children in a browsable collection.</returns>
        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, BrowsableCollectionBehavior collectionBehavior)
        {
            IList children = new List<IBrowsable>();

            // With no open primary project, or no working context for it, an empty collection is
            // returned.
            var project = ModelUtilities.GetProjectData(this.Resolve<IPrimaryProjectManager>());

            IWorkingContext workingContext;
            if (project != null && this.TryGetWorkingContext(project, out workingContext))
            {
                // At most one settings browsable exists per project.
                IBrowsable safetyDeveloperSettings = new SafetyDeveloperSettings(
                    parent,
                    project,
                    this.FailsafeObjectFactory,
                    this.Resolve<ISettingsService>(),
                    workingContext);

                children.Add(safetyDeveloperSettings);
            }

            return new BrowsableCollection(children, collectionBehavior);
        }
    }
}
